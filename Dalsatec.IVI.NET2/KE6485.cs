/*
 * Wraps a native instrument driver library, reached through P/Invoke, in a disposable .NET class.
 * A constructor opens or reconnects a session, and the handle the driver writes back is stored in
 * _handle. Every instance method then passes that handle as the first argument of the matching
 * native function. Booleans go to the driver as 0 or 1 ushorts and come back through
 * Convert.ToBoolean. Each native status goes through TestForError, which throws an
 * ExternalException carrying the driver's error text when the status is negative. Typed attribute
 * getters and setters address driver attributes by numeric id and channel name, and Dispose or the
 * finalizer closes the session once.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Dalsatec.IVI.NET2
{	
	/// <summary>
	/// One instance holds one driver session in _handle from construction until Dispose, and every
	/// native call goes through the nested PInvoke class. Negative statuses surface as
	/// ExternalException instead of as return values, so the int results the wrappers hand back are
	/// never negative. The class takes no locks, so callers sharing an instance across threads must
	/// order calls themselves.
	/// </summary>
	public class KE6485 : IDisposable
	{
		/// <summary>
		/// Runs only when Dispose was not called first, because Dispose suppresses finalization. It
		/// passes false, but Dispose(bool) treats both values alike, so a leaked instance still has
		/// its session closed, on the finalizer thread.
		/// </summary>
		~KE6485()
		{
			Dispose(false);
		}
		// Constructors/Destructors
		public KE6485(string Resource_Name, bool Reconnect)
		{
			// One status variable serves both branches, so a single error check can follow
			// whichever native open ran.
			int status;
			if (Reconnect)
			{
				// Reconnect takes only the resource name; no ID query or reset flag is sent on
				// this path.
				status = PInvoke.Reconnect(Resource_Name, out _handle);
			}
			else
			{
				// Convert.ToUInt16(true) is 1, so a non-reconnecting open through this constructor
				// always asks the driver for both an ID query and a reset.
				status = PInvoke.init(Resource_Name, Convert.ToUInt16(true), Convert.ToUInt16(true), out _handle);
			}
	    	// The error text is looked up through whatever handle the driver wrote back, even on
	    	// failure. If this throws, the object has still been allocated, so its finalizer later
	    	// passes that same handle to close if it is not zero.
	    	PInvoke.TestForError(_handle, status);
		}		
		/// <summary>
		/// Same native open as the other constructor's init path, but the caller chooses both
		/// flags; true becomes 1 and false becomes 0 before the call.
		/// </summary>
		public KE6485(string Resource_Name, bool ID_Query, bool Reset_Device)
		{
			int status = PInvoke.init(Resource_Name, Convert.ToUInt16(ID_Query), Convert.ToUInt16(Reset_Device), out _handle);
	    	PInvoke.TestForError(_handle, status);
		}
		/// <summary>
		/// Like the flag-taking constructor, with Option_String passed through as a marshaled
		/// string; the wrapper neither checks nor alters it, so any parsing or rejection happens in
		/// the driver's status.
		/// </summary>
		public KE6485(string Resource_Name, bool ID_Query, bool Reset_Device, string Option_String)
		{
			int status = PInvoke.InitWithOptions(Resource_Name, Convert.ToUInt16(ID_Query), Convert.ToUInt16(Reset_Device), Option_String, out _handle);
	    	PInvoke.TestForError(_handle, status);
		}
	
		// Methods		
		public int ConfigureMeasurement(System.Int32 Measurement_Function, double Range, double Resolution__absolute_)
		{
			// The function code, range and resolution reach the driver unchanged; the wrapper does
			// no range checking, so an invalid combination is only seen as a negative status,
			// which TestForError turns into an exception.
			int Err_Value = PInvoke.ConfigureMeasurement(_handle, Measurement_Function, Range, Resolution__absolute_);
			PInvoke.TestForError(_handle, Err_Value);
			// Because TestForError throws on any negative status, the value returned here, and by
			// every wrapper below built the same way, is zero or positive.
			return Err_Value;
		}

		public int ConfigureApertureTimeInfo(double Aperture_Time, System.Int32 Aperture_Time_Unit)
		{
			// Aperture time and its unit code are sent together in one native call, so both are
			// applied by the same request.
			int Err_Value = PInvoke.ConfigureApertureTimeInfo(_handle, Aperture_Time, Aperture_Time_Unit);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureDCVSense(double Range, double NPLC, bool Guard, bool External_Feedback, bool Autorange)
		{
			// The three flags become 1 or 0 in the order Guard, External_Feedback, Autorange to
			// match the native signature; since all three share the ushort type, swapping
			// arguments here would compile and set the wrong option.
			int Err_Value = PInvoke.ConfigureDCVSense(_handle, Range, NPLC, Convert.ToUInt16(Guard), Convert.ToUInt16(External_Feedback), Convert.ToUInt16(Autorange));
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureDCISense(double Range, double NPLC, bool Autorange, bool Damping)
		{
			// Autorange and Damping are each sent as 1 or 0 after the two doubles; their order
			// must match the native declaration because the compiler cannot tell the two ushorts
			// apart.
			int Err_Value = PInvoke.ConfigureDCISense(_handle, Range, NPLC, Convert.ToUInt16(Autorange), Convert.ToUInt16(Damping));
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureRESSense(double Range, double NPLC, bool Guard, bool Autorange)
		{
			// Same shape as the other sense calls: range, NPLC, then Guard and Autorange as 0 or 1
			// ushorts.
			int Err_Value = PInvoke.ConfigureRESSense(_handle, Range, NPLC, Convert.ToUInt16(Guard), Convert.ToUInt16(Autorange));
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureCHARGESense(double Range, double NPLC, bool Autodischarge, bool Autorange, double Autodischarge_Level)
		{
			// The trailing Autodischarge_Level double is sent after the two ushort flags and is
			// passed whatever Autodischarge is set to.
			int Err_Value = PInvoke.ConfigureCHARGESense(_handle, Range, NPLC, Convert.ToUInt16(Autodischarge), Convert.ToUInt16(Autorange), Autodischarge_Level);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureTrigger(System.Int32 Trigger_Source, double Trigger_Delay__sec_)
		{
			// Source code and delay go to the driver unchanged; no check happens on this side.
			int Err_Value = PInvoke.ConfigureTrigger(_handle, Trigger_Source, Trigger_Delay__sec_);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureTriggerSlope(System.Int32 Trigger_Slope)
		{
			// Single integer setting, sent as given; a rejected code comes back as a negative
			// status and is thrown.
			int Err_Value = PInvoke.ConfigureTriggerSlope(_handle, Trigger_Slope);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureSourceTrigger(System.Int32 Trigger_Source, double Trigger_Delay__sec_)
		{
			// Same argument shape as ConfigureTrigger but bound to a separate native entry point,
			// so the two settings are configured by independent calls.
			int Err_Value = PInvoke.ConfigureSourceTrigger(_handle, Trigger_Source, Trigger_Delay__sec_);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureArmLayer(System.Int32 Count, System.Int32 Trigger_Source, double Timer, System.Int32 Trigger_Bypass, System.Int32 Trigger_Link_Input_Line, System.Int32 Trigger_Link_Output_Line, System.Int32 Trigger_Output)
		{
			// Seven settings go out in one native call; all but Timer are ints, so the order of
			// Count, Trigger_Source, Trigger_Bypass and the link lines must match the native
			// declaration exactly or values land in the wrong slots silently.
			int Err_Value = PInvoke.ConfigureArmLayer(_handle, Count, Trigger_Source, Timer, Trigger_Bypass, Trigger_Link_Input_Line, Trigger_Link_Output_Line, Trigger_Output);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureTriggerLayer(System.Int32 Count, System.Int32 Trigger_Source, double Delay, System.Int32 Trigger_Bypass, System.Int32 Trigger_Link_Input_Line, System.Int32 Trigger_Link_Output_Line, System.Int32 Trigger_Output)
		{
			// Mirrors ConfigureArmLayer argument for argument, with Delay in place of Timer, and
			// calls a different native entry point.
			int Err_Value = PInvoke.ConfigureTriggerLayer(_handle, Count, Trigger_Source, Delay, Trigger_Bypass, Trigger_Link_Input_Line, Trigger_Link_Output_Line, Trigger_Output);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureBuffer(System.Int32 Data_Elements, System.Int32 Data_Format, System.Int32 Buffer_Size, System.Int32 Timestamp_Format)
		{
			// Four integer codes are sent in one call; nothing here ties Buffer_Size to the array
			// sizes later given to FetchBufferData.
			int Err_Value = PInvoke.ConfigureBuffer(_handle, Data_Elements, Data_Format, Buffer_Size, Timestamp_Format);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ClearBuffer()
		{
			// Takes only the handle, and its status is checked like every other call.
			int Err_Value = PInvoke.ClearBuffer(_handle);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int EnableBuffer(bool Enable_Buffer)
		{
			// The bool becomes 1 when enabling and 0 when disabling.
			int Err_Value = PInvoke.EnableBuffer(_handle, Convert.ToUInt16(Enable_Buffer));
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureMultiPoint(System.Int32 Trigger_Count, System.Int32 Sample__Count, System.Int32 Sample_Trigger, double Sample_Interval__sec_)
		{
			// Trigger and sample counts plus the sample interval are sent together; they are not
			// compared with the Array_Size later passed to ReadMultiPoint or FetchMultiPoint, so
			// the caller keeps those consistent.
			int Err_Value = PInvoke.ConfigureMultiPoint(_handle, Trigger_Count, Sample__Count, Sample_Trigger, Sample_Interval__sec_);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureMeasCompleteDest(System.Int32 Meas_Complete_Destination)
		{
			// Destination code passed unchanged as an int.
			int Err_Value = PInvoke.ConfigureMeasCompleteDest(_handle, Meas_Complete_Destination);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureStatistics(System.Int32 Function)
		{
			// Function code passed unchanged; reading a statistic back is a separate call through
			// FetchStatistics.
			int Err_Value = PInvoke.ConfigureStatistics(_handle, Function);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureAutoZeroMode(System.Int32 Auto_Zero_Mode)
		{
			// Mode code passed unchanged as an int.
			int Err_Value = PInvoke.ConfigureAutoZeroMode(_handle, Auto_Zero_Mode);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigurePowerLineFrequency(double PowerLine_Frequency)
		{
			// The frequency is a double, so any value reaches the driver; the wrapper itself does
			// no check.
			int Err_Value = PInvoke.ConfigurePowerLineFrequency(_handle, PowerLine_Frequency);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureFilter(System.Int32 Filter_Type, System.Int32 Count, double Window, bool Enabled)
		{
			// Type, count and window go first and the converted Enabled flag last, matching the
			// native order.
			int Err_Value = PInvoke.ConfigureFilter(_handle, Filter_Type, Count, Window, Convert.ToUInt16(Enabled));
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureMedianFilter(System.Int32 Rank, bool Enabled)
		{
			// Rank and the 0 or 1 enable flag are sent in one call.
			int Err_Value = PInvoke.ConfigureMedianFilter(_handle, Rank, Convert.ToUInt16(Enabled));
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureRelative(double Reference, bool Enabled)
		{
			// Reference value and flag travel together; AcquireNewRelativeReference is a separate
			// call that takes no value.
			int Err_Value = PInvoke.ConfigureRelative(_handle, Reference, Convert.ToUInt16(Enabled));
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureMath(System.Int32 Function, bool Enabled)
		{
			// Function code plus enable flag in one call; the parameters for the scale and percent
			// forms are set through ConfigureMathMXB and ConfigureMathPercent.
			int Err_Value = PInvoke.ConfigureMath(_handle, Function, Convert.ToUInt16(Enabled));
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureMathMXB(double m_Scale_factor, double b_Offset)
		{
			// Scale factor and offset are sent as two doubles in that order; swapping them would
			// not be caught because both share a type.
			int Err_Value = PInvoke.ConfigureMathMXB(_handle, m_Scale_factor, b_Offset);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureMathPercent(double Reference)
		{
			// A single double passed through unchanged.
			int Err_Value = PInvoke.ConfigureMathPercent(_handle, Reference);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureDO(System.Int32 Level, double Time_Delay, System.Int32 TTL4_Mode, bool TTL4_Level)
		{
			// Level and TTL4_Mode are ints, Time_Delay a double, and TTL4_Level a bool sent as 1
			// or 0, all in the native order.
			int Err_Value = PInvoke.ConfigureDO(_handle, Level, Time_Delay, TTL4_Mode, Convert.ToUInt16(TTL4_Level));
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureLimit(System.Int32 Limit_Index, double Upper_Limit, double Lower_Limit, bool Enabled)
		{
			// Limit_Index, both bounds and the flag go in one call; the wrapper does not check
			// that Upper_Limit exceeds Lower_Limit.
			int Err_Value = PInvoke.ConfigureLimit(_handle, Limit_Index, Upper_Limit, Lower_Limit, Convert.ToUInt16(Enabled));
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureAutoRangeLimitGroup(System.Int32 Limit_Group)
		{
			// Group code passed unchanged.
			int Err_Value = PInvoke.ConfigureAutoRangeLimitGroup(_handle, Limit_Group);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureAutoRangeLimits(double Upper_Limit, double Lower_Limit)
		{
			// Upper and lower values sent as two doubles; order matters because both share a type.
			int Err_Value = PInvoke.ConfigureAutoRangeLimits(_handle, Upper_Limit, Lower_Limit);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int GetApertureTimeInfo(out double Aperture_Time, out int Aperture_Time_Units)
		{
			// Both out values are written by the native call; if the status is negative,
			// TestForError throws and the caller never reads them.
			int Err_Value = PInvoke.GetApertureTimeInfo(_handle, out Aperture_Time, out Aperture_Time_Units);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int SaveSetup(int Setup_Number)
		{
			// Setup_Number is passed as given; SaveSetup, RecallSetup and SelectPowerOnSetup all
			// take the same kind of number and do no range check here.
			int Err_Value = PInvoke.SaveSetup(_handle, Setup_Number);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int RecallSetup(int Setup_Number)
		{
			// Recalls by the same number SaveSetup used; an out-of-range number is only seen as a
			// driver status.
			int Err_Value = PInvoke.RecallSetup(_handle, Setup_Number);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int SelectPowerOnSetup(int Setup_Number)
		{
			// Same number convention as SaveSetup and RecallSetup.
			int Err_Value = PInvoke.SelectPowerOnSetup(_handle, Setup_Number);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int Spoll(out bool Service_Request)
		{
			ushort Service_Request_cs;
			// The ushort is converted before the status is checked, so Service_Request is assigned
			// even on a path that then throws; Convert.ToBoolean maps any nonzero value to true,
			// so 1 and 256 both give true.
			int Err_Value = PInvoke.Spoll(_handle, out Service_Request_cs);
			Service_Request = Convert.ToBoolean(Service_Request_cs);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureSRQEvents(System.UInt32 condition)
		{
			// condition is a uint, the only unsigned setting parameter in the class, passed
			// unchanged.
			int Err_Value = PInvoke.ConfigureSRQEvents(_handle, condition);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int EnableSRQEvents(System.Int32 Enable)
		{
			// Enable is an int, not a bool, so it is sent without the 0 or 1 conversion the other
			// flags get.
			int Err_Value = PInvoke.EnableSRQEvents(_handle, Enable);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int Read(System.Int32 Maximum_Time__ms_, out double Reading)
		{
			// The time limit and the out reading pass straight through; a negative status throws
			// before the caller can use Reading.
			int Err_Value = PInvoke.Read(_handle, Maximum_Time__ms_, out Reading);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ReadMultiPoint(System.Int32 Maximum_Time__ms_, System.Int32 Array_Size, double[] Reading_Array, out System.Int32 Actual_Number_of_Points)
		{
			// Array_Size is sent separately from Reading_Array and is not compared with its Length
			// here, so the caller must keep it no larger than the array; the driver's count comes
			// back in Actual_Number_of_Points.
			int Err_Value = PInvoke.ReadMultiPoint(_handle, Maximum_Time__ms_, Array_Size, Reading_Array, out Actual_Number_of_Points);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

        public int ReadMultiPointChar(System.Int32 Maximum_Time__ms_, System.Int32 Array_Size, StringBuilder Reading_Array, out System.Int32 Actual_Number_of_Points)
		{
			// The marshaler hands the driver a buffer sized by the StringBuilder's capacity, so
			// the caller must give Reading_Array enough capacity for Array_Size before the call.
			int Err_Value = PInvoke.ReadMultiPointChar(_handle, Maximum_Time__ms_, Array_Size, Reading_Array, out Actual_Number_of_Points);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int AcquireNewPercentReference()
		{
			// Takes only the handle; no value comes back beyond the status.
			int Err_Value = PInvoke.AcquireNewPercentReference(_handle);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int AcquireNewRelativeReference()
		{
			// Takes only the handle, unlike ConfigureRelative, which sends an explicit reference
			// value.
			int Err_Value = PInvoke.AcquireNewRelativeReference(_handle);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int Initiate()
		{
			// Takes only the handle; readings are collected by separate Fetch calls.
			int Err_Value = PInvoke.Initiate(_handle);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int SendSoftwareTrigger()
		{
			// Handle-only call, checked like the rest.
			int Err_Value = PInvoke.SendSoftwareTrigger(_handle);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int Fetch(System.Int32 Maximum_Time__ms_, out double Reading)
		{
			// Same signature as Read but bound to a different native entry point.
			int Err_Value = PInvoke.Fetch(_handle, Maximum_Time__ms_, out Reading);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int FetchMultiPoint(System.Int32 Maximum_Time__ms_, System.Int32 Array_Size, double[] Reading_Array, out System.Int32 Actual_Number_of_Points)
		{
			// Same array contract as ReadMultiPoint: Array_Size must not exceed the array, and the
			// filled count comes back separately.
			int Err_Value = PInvoke.FetchMultiPoint(_handle, Maximum_Time__ms_, Array_Size, Reading_Array, out Actual_Number_of_Points);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

        public int FetchMultiPointChar(System.Int32 Maximum_Time__ms_, System.Int32 Array_Size, StringBuilder Reading_Array, out System.Int32 Actual_Number_of_Points)
		{
			// Same buffer contract as ReadMultiPointChar: the StringBuilder must be preallocated.
			int Err_Value = PInvoke.FetchMultiPointChar(_handle, Maximum_Time__ms_, Array_Size, Reading_Array, out Actual_Number_of_Points);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int Abort()
		{
			// Handle-only call.
			int Err_Value = PInvoke.Abort(_handle);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int IsOverRange(double Measurement_Value, out bool Is_Over_Range)
		{
			ushort Is_Over_Range_cs;
			// Measurement_Value is sent for the driver to classify; the flag is converted before
			// the status check, so any nonzero driver value means true.
			int Err_Value = PInvoke.IsOverRange(_handle, Measurement_Value, out Is_Over_Range_cs);
			Is_Over_Range = Convert.ToBoolean(Is_Over_Range_cs);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int FetchStatistics(System.Int32 Max_Time__ms_, out double Data)
		{
			// The time limit and out value pass through unchanged.
			int Err_Value = PInvoke.FetchStatistics(_handle, Max_Time__ms_, out Data);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int FetchLimitData(out bool Failed_Upper_Limit1, out bool Failed_Lower_Limit1, out bool Failed_Upper_Limit2, out bool Failed_Lower_Limit2)
		{
			ushort Failed_Upper_Limit1_cs, Failed_Lower_Limit1_cs, Failed_Upper_Limit2_cs, Failed_Lower_Limit2_cs;
			// Four ushort flags come back from one native call and each is converted before the
			// status check; driver values 0, 1, 0, 0 give false, true, false, false.
			int Err_Value = PInvoke.FetchLimitData(_handle, out Failed_Upper_Limit1_cs, out Failed_Lower_Limit1_cs, out Failed_Upper_Limit2_cs, out Failed_Lower_Limit2_cs);
			Failed_Upper_Limit1 = Convert.ToBoolean(Failed_Upper_Limit1_cs);
			Failed_Lower_Limit1 = Convert.ToBoolean(Failed_Lower_Limit1_cs);
			Failed_Upper_Limit2 = Convert.ToBoolean(Failed_Upper_Limit2_cs);
			Failed_Lower_Limit2 = Convert.ToBoolean(Failed_Lower_Limit2_cs);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureSourceBias(System.Int32 Function, double Range, double Level, double Compliance_Limit, System.Int32 Standby_Mode)
		{
			// Function, range, level, compliance and standby mode go in one call; Standby_Mode is
			// the only int after the three doubles.
			int Err_Value = PInvoke.ConfigureSourceBias(_handle, Function, Range, Level, Compliance_Limit, Standby_Mode);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureSourceDC(System.Int32 Function, double Range, double Level, bool Enable_Pulsing, double Compliance_Limit, System.Int32 Standby_Mode)
		{
			// Enable_Pulsing becomes 1 or 0 and sits between Level and Compliance_Limit, matching
			// the native order.
			int Err_Value = PInvoke.ConfigureSourceDC(_handle, Function, Range, Level, Convert.ToUInt16(Enable_Pulsing), Compliance_Limit, Standby_Mode);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureSourceRamp(System.Int32 Function, double Range, System.Int32 RampMode, double Start, double Stop, System.Int32 Step_Count, bool Enable_Pulsing, double Compliance_Limit, int Standby_Mode)
		{
			// Ten native arguments including the handle; Step_Count is sent as given, and the
			// static StepCount helper is not called here.
			int Err_Value = PInvoke.ConfigureSourceRamp(_handle, Function, Range, RampMode, Start, Stop, Step_Count, Convert.ToUInt16(Enable_Pulsing), Compliance_Limit, Standby_Mode);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ConfigureSourceInterlock(bool Enabled)
		{
			// The bool becomes 1 or 0.
			int Err_Value = PInvoke.ConfigureSourceInterlock(_handle, Convert.ToUInt16(Enabled));
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int EnableSource(System.Int32 Generator, System.Int32 Output_Action)
		{
			// Generator and action codes passed unchanged as ints.
			int Err_Value = PInvoke.EnableSource(_handle, Generator, Output_Action);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ControlSource(System.Int32 Output_State)
		{
			// State code passed unchanged as an int.
			int Err_Value = PInvoke.ControlSource(_handle, Output_State);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

        public int self_test(out System.Int16 Self_Test_Result, StringBuilder Self_Test_Message)
		{
			// Self_Test_Message gets no size argument, so the caller must allocate it with enough
			// capacity before the call.
			int Err_Value = PInvoke.self_test(_handle, out Self_Test_Result, Self_Test_Message);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int reset()
		{
			// Handle-only call.
			int Err_Value = PInvoke.reset(_handle);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ResetWithDefaults()
		{
			// Handle-only call, bound to its own entry point distinct from reset.
			int Err_Value = PInvoke.ResetWithDefaults(_handle);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int Disable()
		{
			// Handle-only call.
			int Err_Value = PInvoke.Disable(_handle);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

        public int revision_query(StringBuilder Instrument_Driver_Revision, StringBuilder Firmware_Revision)
		{
			// Both StringBuilders are filled in one call, and neither gets a size argument, so
			// each must have enough capacity beforehand.
			int Err_Value = PInvoke.revision_query(_handle, Instrument_Driver_Revision, Firmware_Revision);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

        public int error_query(out System.Int32 Error_Code, StringBuilder Error_Message)
		{
			// Unlike GetError, which ThrowError uses, this entry point takes no buffer size, so
			// Error_Message must be preallocated.
			int Err_Value = PInvoke.error_query(_handle, out Error_Code, Error_Message);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int InvalidateAllAttributes()
		{
			// Handle-only call.
			int Err_Value = PInvoke.InvalidateAllAttributes(_handle);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ClearErrorInfo()
		{
			// Handle-only call.
			int Err_Value = PInvoke.ClearErrorInfo(_handle);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

        public int GetNextCoercionRecord(System.Int32 Buffer_Size, StringBuilder Coercion_Record)
		{
			// Buffer_Size is passed beside Coercion_Record and is not tied to its capacity here,
			// so the caller keeps the two in agreement.
			int Err_Value = PInvoke.GetNextCoercionRecord(_handle, Buffer_Size, Coercion_Record);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

        public int GetNextInterchangeWarning(System.Int32 Buffer_Size, StringBuilder Interchange_Warning)
		{
			// Same buffer contract as GetNextCoercionRecord.
			int Err_Value = PInvoke.GetNextInterchangeWarning(_handle, Buffer_Size, Interchange_Warning);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ClearInterchangeWarnings()
		{
			// Handle-only call.
			int Err_Value = PInvoke.ClearInterchangeWarnings(_handle);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int ResetInterchangeCheck()
		{
			// Handle-only call.
			int Err_Value = PInvoke.ResetInterchangeCheck(_handle);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int WriteInstrData(string Write_Buffer)
		{
			// Write_Buffer is marshaled as a string and sent without change.
			int Err_Value = PInvoke.WriteInstrData(_handle, Write_Buffer);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

        public int ReadInstrData(System.Int32 Number_of_Bytes_To_Read, StringBuilder Read_Buffer, out System.Int32 Num_Bytes_Read)
		{
			// Number_of_Bytes_To_Read is not compared with Read_Buffer's capacity here;
			// Num_Bytes_Read receives the count the driver reports.
			int Err_Value = PInvoke.ReadInstrData(_handle, Number_of_Bytes_To_Read, Read_Buffer, out Num_Bytes_Read);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int GetBufferInfo(out System.Int32 Timestamp_Type, out System.Int32 Sample_Count)
		{
			// Both out values are written by one native call.
			int Err_Value = PInvoke.GetBufferInfo(_handle, out Timestamp_Type, out Sample_Count);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		public int FetchBufferData(System.Int32 Reading_Format, System.Int32 Maximum_Time__ms_, System.Int32 Array_Size, double[] Reading_Array, out System.Int32 Actual_Number_of_Points)
		{
			// Reading_Format and the time limit come before the array; as with the other array
			// reads, Array_Size and Reading_Array are passed independently and must agree.
			int Err_Value = PInvoke.FetchBufferData(_handle, Reading_Format, Maximum_Time__ms_, Array_Size, Reading_Array, out Actual_Number_of_Points);
			PInvoke.TestForError(_handle, Err_Value);
			return Err_Value;
		}

		/// <summary>
		/// Static and handle-free, so it can be called before any instance exists.
		/// </summary>
		public static int StepCount(double Start, double Stop, double StepSize)
		{
			// The driver's return value serves as both result and status: a negative value is
			// thrown as an error, and any other value is returned as is.
			int Err_Value = PInvoke.StepCount(Start, Stop, StepSize);
			// No session exists here, so IntPtr.Zero is the handle used to look up the error text.
			PInvoke.TestForError(IntPtr.Zero, Err_Value);
			return Err_Value;
		}

		#region IDisposable
		/// <summary>
		/// Closes the session at once and then suppresses finalization, so the finalizer will not
		/// run for this instance afterwards.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			// Without this call the finalizer would still run later and find _disposed set,
			// keeping the object alive for an extra collection for nothing.
			GC.SuppressFinalize(this);
		}
		
		// dispose logic
		private void Dispose(bool disposing) 
		{
			// The _disposed flag makes close run at most once, whichever of Dispose or the
			// finalizer gets here first. The disposing argument is not consulted, so the finalizer
			// path also calls into the native driver, unless no handle was written: then no session
			// was opened, and the driver may not even have loaded.
			if (!_disposed && _handle != IntPtr.Zero) 
			{
				// The status from close is not checked, so a failing close raises no exception
				// here.
				PInvoke.close(_handle);
				// Zeroing the handle makes the guard above false on any later call, even if
				// _disposed were not set.
				_handle = IntPtr.Zero;
			}
			// Set on every path, including when no handle was ever written, so later calls do
			// nothing.
			_disposed = true;
		}
		#endregion
		
		#region IVI COM 
#region [Type Cast Property Helpers]//               
        /// <summary>
        /// The enum value is cast to int as the attribute id, and repeatedCapabilityOrChannel names
        /// the channel; the status goes through TestForError, so a rejected value throws.
        /// </summary>
        public void SetInt32( KE6485Properties propertyId, string repeatedCapabilityOrChannel, int val )
        {
            PInvoke.TestForError(_handle, PInvoke.SetAttributeViInt32(_handle, repeatedCapabilityOrChannel, (int)propertyId, val));
        }
        /// <summary>
        /// Private overload that passes an empty channel string for attributes with no channel.
        /// </summary>
        private void SetInt32( KE6485Properties propertyId, int val )
        {
            SetInt32(propertyId, "", val);
        }
        /// <summary>
        /// val is returned only after the status check passes, so a failing read throws instead of
        /// returning a stale value.
        /// </summary>
        public int GetInt32( KE6485Properties propertyId, string repeatedCapabilityOrChannel )
        {
            int val;
            PInvoke.TestForError(_handle, PInvoke.GetAttributeViInt32(_handle, repeatedCapabilityOrChannel, (int)propertyId, out val));
            return val;
        }
        /// <summary>
        /// Empty channel string, as for the other private overloads.
        /// </summary>
        private int GetInt32( KE6485Properties propertyId )
        {
            return GetInt32(propertyId, "");
        }
        /// <summary>
        /// Same pattern as SetInt32, for double attributes.
        /// </summary>
        public void SetDouble( KE6485Properties propertyId, string repeatedCapabilityOrChannel, double val )
        {
            PInvoke.TestForError(_handle, PInvoke.SetAttributeViReal64(_handle, repeatedCapabilityOrChannel, (int)propertyId, val));
        }
        private void SetDouble( KE6485Properties propertyId, double val )
        {
            SetDouble(propertyId, "", val);
        }
        /// <summary>
        /// Same pattern as GetInt32, for double attributes.
        /// </summary>
        public double GetDouble( KE6485Properties propertyId, string repeatedCapabilityOrChannel )
        {
            double val;
            PInvoke.TestForError(_handle, PInvoke.GetAttributeViReal64(_handle, repeatedCapabilityOrChannel, (int)propertyId, out val));
            return val;
        }
        private double GetDouble( KE6485Properties propertyId )
        {
            return GetDouble(propertyId, "");
        }
        public void SetBoolean( KE6485Properties propertyId, string repeatedCapabilityOrChannel, bool val )
        {
            // Convert.ToUInt16 turns true into 1 and false into 0 for the native boolean.
            PInvoke.TestForError(_handle, PInvoke.SetAttributeViBoolean(_handle, repeatedCapabilityOrChannel, (int)propertyId, Convert.ToUInt16(val)));
        }
        private void SetBoolean( KE6485Properties propertyId, bool val )
        {
            SetBoolean(propertyId, "", val);
        }
        public bool GetBoolean( KE6485Properties propertyId, string repeatedCapabilityOrChannel )
        {
            ushort val;
            PInvoke.TestForError(_handle, PInvoke.GetAttributeViBoolean(_handle, repeatedCapabilityOrChannel, (int)propertyId, out val));
            // Any nonzero value from the driver becomes true.
            return Convert.ToBoolean(val);
        }
        private bool GetBoolean( KE6485Properties propertyId )
        {
            return GetBoolean(propertyId, "");
        }
        public void SetString( KE6485Properties propertyId, string repeatedCapabilityOrChannel, string val )
        {
            // The value is marshaled as a string; no length limit is applied on this side.
            PInvoke.TestForError(_handle, PInvoke.SetAttributeViString(_handle, repeatedCapabilityOrChannel, (int)propertyId, val));
        }
        private void SetString( KE6485Properties propertyId, string val )
        {
            SetString(propertyId, "", val);
        }
        /// <summary>
        /// Reads a string attribute in at most two native calls.
        /// </summary>
        public string GetString( KE6485Properties propertyId, string repeatedCapabilityOrChannel )
        {
            // A first buffer of 512 characters, matching the size passed on the first call.
            StringBuilder val = new StringBuilder(512);
            // A negative result is an error; a positive result is taken as the size the value
            // needs; zero leaves the first read as the result.
            int numNeeded = PInvoke.GetAttributeViString(_handle, repeatedCapabilityOrChannel, (int)propertyId, 512, val);
            if (numNeeded < 0)
                PInvoke.ThrowError(_handle, numNeeded);
            else if (numNeeded > 0)
            {
                // If the first call returns 800, capacity becomes 800 and the second call passes
                // 800 as the buffer size; its status still goes through TestForError.
                val.Capacity = numNeeded;
                PInvoke.TestForError(_handle, PInvoke.GetAttributeViString(_handle, repeatedCapabilityOrChannel, (int)propertyId, numNeeded, val));
            }
            // On both paths the text comes from the same builder, last written by the driver.
            return val.ToString();
        }
        private string GetString( KE6485Properties propertyId )
        {
            return GetString(propertyId, "");
        }
        /// <summary>
        /// Session values are IntPtr, so they are passed as pointer-sized values.
        /// </summary>
        public void SetSession( KE6485Properties propertyId, string repeatedCapabilityOrChannel, IntPtr val )
        {
            PInvoke.TestForError(_handle, PInvoke.SetAttributeViSession(_handle, repeatedCapabilityOrChannel, (int)propertyId, val));
        }
        private void SetSession( KE6485Properties propertyId, IntPtr val )
        {
            SetSession(propertyId, "", val);
        }
        /// <summary>
        /// The returned IntPtr is whatever the driver writes, with no ownership taken by this
        /// class.
        /// </summary>
        public IntPtr GetSession( KE6485Properties propertyId, string repeatedCapabilityOrChannel )
        {
            IntPtr val;
            PInvoke.TestForError(_handle, PInvoke.GetAttributeViSession(_handle, repeatedCapabilityOrChannel, (int)propertyId, out val));
            return val;
        }
        private IntPtr GetSession( KE6485Properties propertyId )
        {
            return GetSession(propertyId, "");
        }
#endregion

			#region helpers              
        /// <summary>
        /// Holds the native entry points and the two error helpers; being private, only this class
        /// calls the driver.
        /// </summary>
        private class PInvoke
        {
            /// <summary>
            /// The DLL is named by file only, so the runtime loads it on the first call to any
            /// entry point, and a missing file fails at that call with DllNotFoundException.
            /// </summary>
            const string KE6485_Dll = "KE6485_32.dll";

#region [DLLImport]                
            /// <summary>
            /// Every import uses StdCall and an explicit EntryPoint, so the C# method names can
            /// differ from the exported names; strings use default marshaling and booleans are
            /// ushorts.
            /// </summary>
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_init", CallingConvention = CallingConvention.StdCall)]
            public static extern int init(string Resource_Name, ushort ID_Query, ushort Reset_Device, out IntPtr Instrument_Handle);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_InitWithOptions", CallingConvention = CallingConvention.StdCall)]
            public static extern int InitWithOptions(string Resource_Name, ushort ID_Query, ushort Reset_Device, string Option_String, out IntPtr Instrument_Handle);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureMeasurement", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureMeasurement(IntPtr Instrument_Handle, int Measurement_Function, double Range, double Resolution__absolute_);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureApertureTimeInfo", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureApertureTimeInfo(IntPtr Instrument_Handle, double Aperture_Time, int Aperture_Time_Unit);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureDCVSense", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureDCVSense(IntPtr Instrument_Handle, double Range, double NPLC, ushort Guard, ushort External_Feedback, ushort Autorange);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureDCISense", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureDCISense(IntPtr Instrument_Handle, double Range, double NPLC, ushort Autorange, ushort Damping);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureRESSense", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureRESSense(IntPtr Instrument_Handle, double Range, double NPLC, ushort Guard, ushort Autorange);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureCHARGESense", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureCHARGESense(IntPtr Instrument_Handle, double Range, double NPLC, ushort Autodischarge, ushort Autorange, double Autodischarge_Level);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureTrigger", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureTrigger(IntPtr Instrument_Handle, int Trigger_Source, double Trigger_Delay__sec_);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureTriggerSlope", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureTriggerSlope(IntPtr Instrument_Handle, int Trigger_Slope);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureSourceTrigger", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureSourceTrigger(IntPtr Instrument_Handle, int Trigger_Source, double Trigger_Delay__sec_);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureArmLayer", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureArmLayer(IntPtr Instrument_Handle, int Count, int Trigger_Source, double Timer, int Trigger_Bypass, int Trigger_Link_Input_Line, int Trigger_Link_Output_Line, int Trigger_Output);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureTriggerLayer", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureTriggerLayer(IntPtr Instrument_Handle, int Count, int Trigger_Source, double Delay, int Trigger_Bypass, int Trigger_Link_Input_Line, int Trigger_Link_Output_Line, int Trigger_Output);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureBuffer", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureBuffer(IntPtr Instrument_Handle, int Data_Elements, int Data_Format, int Buffer_Size, int Timestamp_Format);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ClearBuffer", CallingConvention = CallingConvention.StdCall)]
            public static extern int ClearBuffer(IntPtr Instrument_Handle);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_EnableBuffer", CallingConvention = CallingConvention.StdCall)]
            public static extern int EnableBuffer(IntPtr Instrument_Handle, ushort Enable_Buffer);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureMultiPoint", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureMultiPoint(IntPtr Instrument_Handle, int Trigger_Count, int Sample__Count, int Sample_Trigger, double Sample_Interval__sec_);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureMeasCompleteDest", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureMeasCompleteDest(IntPtr Instrument_Handle, int Meas_Complete_Destination);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureStatistics", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureStatistics(IntPtr Instrument_Handle, int Function);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureAutoZeroMode", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureAutoZeroMode(IntPtr Instrument_Handle, int Auto_Zero_Mode);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigurePowerLineFrequency", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigurePowerLineFrequency(IntPtr Instrument_Handle, double PowerLine_Frequency);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureFilter", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureFilter(IntPtr Instrument_Handle, int Filter_Type, int Count, double Window, ushort Enabled);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureMedianFilter", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureMedianFilter(IntPtr Instrument_Handle, int Rank, ushort Enabled);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureRelative", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureRelative(IntPtr Instrument_Handle, double Reference, ushort Enabled);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureMath", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureMath(IntPtr Instrument_Handle, int Function, ushort Enabled);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureMathMXB", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureMathMXB(IntPtr Instrument_Handle, double m_Scale_factor, double b_Offset);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureMathPercent", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureMathPercent(IntPtr Instrument_Handle, double Reference);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureDO", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureDO(IntPtr Instrument_Handle, int Level, double Time_Delay, int TTL4_Mode, ushort TTL4_Level);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureLimit", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureLimit(IntPtr Instrument_Handle, int Limit_Index, double Upper_Limit, double Lower_Limit, ushort Enabled);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureAutoRangeLimitGroup", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureAutoRangeLimitGroup(IntPtr Instrument_Handle, int Limit_Group);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureAutoRangeLimits", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureAutoRangeLimits(IntPtr Instrument_Handle, double Upper_Limit, double Lower_Limit);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_GetApertureTimeInfo", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetApertureTimeInfo(IntPtr Instrument_Handle, out double Aperture_Time, out int Aperture_Time_Units);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_SaveSetup", CallingConvention = CallingConvention.StdCall)]
            public static extern int SaveSetup(IntPtr Instrument_Handle, int Setup_Number);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_RecallSetup", CallingConvention = CallingConvention.StdCall)]
            public static extern int RecallSetup(IntPtr Instrument_Handle, int Setup_Number);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_SelectPowerOnSetup", CallingConvention = CallingConvention.StdCall)]
            public static extern int SelectPowerOnSetup(IntPtr Instrument_Handle, int Setup_Number);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_Spoll", CallingConvention = CallingConvention.StdCall)]
            public static extern int Spoll(IntPtr Instrument_Handle, out ushort Service_Request);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureSRQEvents", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureSRQEvents(IntPtr Instrument_Handle, uint condition);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_EnableSRQEvents", CallingConvention = CallingConvention.StdCall)]
            public static extern int EnableSRQEvents(IntPtr Instrument_Handle, int Enable);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_Read", CallingConvention = CallingConvention.StdCall)]
            public static extern int Read(IntPtr Instrument_Handle, int Maximum_Time__ms_, out double Reading);
            /// <summary>
            /// [In, Out] on the double array makes the values the driver writes visible in the
            /// caller's array.
            /// </summary>
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ReadMultiPoint", CallingConvention = CallingConvention.StdCall)]
            public static extern int ReadMultiPoint(IntPtr Instrument_Handle, int Maximum_Time__ms_, int Array_Size, [In, Out] double[] Reading_Array, out int Actual_Number_of_Points);
            /// <summary>
            /// A StringBuilder gets a native buffer sized by its capacity, and the text written
            /// there is copied back into it.
            /// </summary>
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ReadMultiPointChar", CallingConvention = CallingConvention.StdCall)]
            public static extern int ReadMultiPointChar(IntPtr Instrument_Handle, int Maximum_Time__ms_, int Array_Size, StringBuilder Reading_Array, out int Actual_Number_of_Points);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_AcquireNewPercentReference", CallingConvention = CallingConvention.StdCall)]
            public static extern int AcquireNewPercentReference(IntPtr Instrument_Handle);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_AcquireNewRelativeReference", CallingConvention = CallingConvention.StdCall)]
            public static extern int AcquireNewRelativeReference(IntPtr Instrument_Handle);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_Initiate", CallingConvention = CallingConvention.StdCall)]
            public static extern int Initiate(IntPtr Instrument_Handle);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_SendSoftwareTrigger", CallingConvention = CallingConvention.StdCall)]
            public static extern int SendSoftwareTrigger(IntPtr Instrument_Handle);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_Fetch", CallingConvention = CallingConvention.StdCall)]
            public static extern int Fetch(IntPtr Instrument_Handle, int Maximum_Time__ms_, out double Reading);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_FetchMultiPoint", CallingConvention = CallingConvention.StdCall)]
            public static extern int FetchMultiPoint(IntPtr Instrument_Handle, int Maximum_Time__ms_, int Array_Size, [In, Out] double[] Reading_Array, out int Actual_Number_of_Points);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_FetchMultiPointChar", CallingConvention = CallingConvention.StdCall)]
            public static extern int FetchMultiPointChar(IntPtr Instrument_Handle, int Maximum_Time__ms_, int Array_Size, StringBuilder Reading_Array, out int Actual_Number_of_Points);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_Abort", CallingConvention = CallingConvention.StdCall)]
            public static extern int Abort(IntPtr Instrument_Handle);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_IsOverRange", CallingConvention = CallingConvention.StdCall)]
            public static extern int IsOverRange(IntPtr Instrument_Handle, double Measurement_Value, out ushort Is_Over_Range);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_FetchStatistics", CallingConvention = CallingConvention.StdCall)]
            public static extern int FetchStatistics(IntPtr Instrument_Handle, int Max_Time__ms_, out double Data);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_FetchLimitData", CallingConvention = CallingConvention.StdCall)]
            public static extern int FetchLimitData(IntPtr Instrument_Handle, out ushort Failed_Upper_Limit1, out ushort Failed_Lower_Limit1, out ushort Failed_Upper_Limit2, out ushort Failed_Lower_Limit2);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureSourceBias", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureSourceBias(IntPtr Instrument_Handle, int Function, double Range, double Level, double Compliance_Limit, int Standby_Mode);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureSourceDC", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureSourceDC(IntPtr Instrument_Handle, int Function, double Range, double Level, ushort Enable_Pulsing, double Compliance_Limit, int Standby_Mode);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureSourceRamp", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureSourceRamp(IntPtr Instrument_Handle, int Function, double Range, int RampMode, double Start, double Stop, int Step_Count, ushort Enable_Pulsing, double Compliance_Limit, int Standby_Mode);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ConfigureSourceInterlock", CallingConvention = CallingConvention.StdCall)]
            public static extern int ConfigureSourceInterlock(IntPtr Instrument_Handle, ushort Enabled);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_EnableSource", CallingConvention = CallingConvention.StdCall)]
            public static extern int EnableSource(IntPtr Instrument_Handle, int Generator, int Output_Action);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ControlSource", CallingConvention = CallingConvention.StdCall)]
            public static extern int ControlSource(IntPtr Instrument_Handle, int Output_State);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_self_test", CallingConvention = CallingConvention.StdCall)]
            public static extern int self_test(IntPtr Instrument_Handle, out short Self_Test_Result, StringBuilder Self_Test_Message);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_reset", CallingConvention = CallingConvention.StdCall)]
            public static extern int reset(IntPtr Instrument_Handle);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ResetWithDefaults", CallingConvention = CallingConvention.StdCall)]
            public static extern int ResetWithDefaults(IntPtr Instrument_Handle);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_Disable", CallingConvention = CallingConvention.StdCall)]
            public static extern int Disable(IntPtr Instrument_Handle);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_revision_query", CallingConvention = CallingConvention.StdCall)]
            public static extern int revision_query(IntPtr Instrument_Handle, StringBuilder Instrument_Driver_Revision, StringBuilder Firmware_Revision);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_error_query", CallingConvention = CallingConvention.StdCall)]
            public static extern int error_query(IntPtr Instrument_Handle, out int Error_Code, StringBuilder Error_Message);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_InvalidateAllAttributes", CallingConvention = CallingConvention.StdCall)]
            public static extern int InvalidateAllAttributes(IntPtr Instrument_Handle);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ClearErrorInfo", CallingConvention = CallingConvention.StdCall)]
            public static extern int ClearErrorInfo(IntPtr Instrument_Handle);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_GetNextCoercionRecord", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetNextCoercionRecord(IntPtr Instrument_Handle, int Buffer_Size, StringBuilder Coercion_Record);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_GetNextInterchangeWarning", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetNextInterchangeWarning(IntPtr Instrument_Handle, int Buffer_Size, StringBuilder Interchange_Warning);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ClearInterchangeWarnings", CallingConvention = CallingConvention.StdCall)]
            public static extern int ClearInterchangeWarnings(IntPtr Instrument_Handle);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ResetInterchangeCheck", CallingConvention = CallingConvention.StdCall)]
            public static extern int ResetInterchangeCheck(IntPtr Instrument_Handle);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_WriteInstrData", CallingConvention = CallingConvention.StdCall)]
            public static extern int WriteInstrData(IntPtr Instrument_Handle, string Write_Buffer);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_ReadInstrData", CallingConvention = CallingConvention.StdCall)]
            public static extern int ReadInstrData(IntPtr Instrument_Handle, int Number_of_Bytes_To_Read, StringBuilder Read_Buffer, out int Num_Bytes_Read);
            /// <summary>
            /// Besides init and InitWithOptions, the only import whose instrument handle parameter
            /// is written rather than read.
            /// </summary>
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_Reconnect", CallingConvention = CallingConvention.StdCall)]
            public static extern int Reconnect(string Resource_Name, out IntPtr Instrument_Handle);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_GetBufferInfo", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetBufferInfo(IntPtr Instrument_Handle, out int Timestamp_Type, out int Sample_Count);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_FetchBufferData", CallingConvention = CallingConvention.StdCall)]
            public static extern int FetchBufferData(IntPtr Instrument_Handle, int Reading_Format, int Maximum_Time__ms_, int Array_Size, [In, Out] double[] Reading_Array, out int Actual_Number_of_Points);
            /// <summary>
            /// The one import with no handle parameter.
            /// </summary>
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_StepCount", CallingConvention = CallingConvention.StdCall)]
            public static extern int StepCount(double Start, double Stop, double StepSize);
            /// <summary>
            /// Returns a status, which Dispose does not check.
            /// </summary>
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_close", CallingConvention = CallingConvention.StdCall)]
            public static extern int close(IntPtr Instrument_Handle);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_error_message", CallingConvention = CallingConvention.StdCall)]
            public static extern int error_message(IntPtr Instrument_Handle, int Error_Code, StringBuilder Error_Message_2);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_GetAttributeViInt32", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetAttributeViInt32(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, out int Attribute_Value);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_GetAttributeViReal64", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetAttributeViReal64(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, out double Attribute_Value);
            /// <summary>
            /// Buffer_Size tells the driver how much room the StringBuilder has, and the int return
            /// carries the result GetString inspects.
            /// </summary>
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_GetAttributeViString", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetAttributeViString(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, int Buffer_Size, StringBuilder Attribute_Value);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_GetAttributeViBoolean", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetAttributeViBoolean(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, out ushort Attribute_Value);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_GetAttributeViSession", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetAttributeViSession(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, out IntPtr Attribute_Value);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_SetAttributeViInt32", CallingConvention = CallingConvention.StdCall)]
            public static extern int SetAttributeViInt32(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, int Attribute_Value);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_SetAttributeViReal64", CallingConvention = CallingConvention.StdCall)]
            public static extern int SetAttributeViReal64(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, double Attribute_Value);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_SetAttributeViString", CallingConvention = CallingConvention.StdCall)]
            public static extern int SetAttributeViString(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, string Attribute_Value);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_SetAttributeViBoolean", CallingConvention = CallingConvention.StdCall)]
            public static extern int SetAttributeViBoolean(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, ushort Attribute_Value);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_SetAttributeViSession", CallingConvention = CallingConvention.StdCall)]
            public static extern int SetAttributeViSession(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, IntPtr Attribute_Value);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_GetError", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetError(IntPtr Instrument_Handle, out int Code, int BufferSize, StringBuilder Description);
            [DllImport(KE6485_Dll, EntryPoint = "KE6485_GetErrorInfo", CallingConvention = CallingConvention.StdCall)]
            public static extern int GetErrorInfo(IntPtr Instrument_Handle, out int Primary_Error, out int Secondary_Error, StringBuilder Error_Elaboration);
#endregion          
            /// <summary>
            /// Negative statuses are errors; zero and positive ones pass through unchanged, so -5
            /// throws while 0 and 3 return as is.
            /// </summary>
            public static int TestForError(IntPtr handle, int status)
            {
                if (status < 0)
                    ThrowError(handle, status);
                return status;
            }
            /// <summary>
            /// Never returns normally: every path ends in a throw.
            /// </summary>
            public static int ThrowError(IntPtr handle, int code)
            {
                int primaryErr;
                // The first call, with size 0 and a null buffer, asks how much space the
                // description needs.
                int size = GetError(handle, out primaryErr, 0, null);
                StringBuilder sb = new StringBuilder();
                // If that size query itself returns a negative value, the message stays empty and
                // the exception still carries the code.
                if (size >= 0)
                {
                    sb.Capacity = size;
                    // This second call fills sb; the thrown exception uses the code argument, not
                    // the primaryErr written here.
                    GetError(handle, out primaryErr, size, sb);
                }
                // ExternalException carries the description as its Message and the original status
                // as its ErrorCode.
                throw new ExternalException(sb.ToString(), code);
            }
        }
            #endregion
		#endregion

		#region Data      
		// members
		IntPtr _handle;
		/// <summary>
		/// _handle above is IntPtr.Zero until a constructor's native open writes it, and again
		/// after Dispose; this flag stays true once Dispose(bool) has run.
		/// </summary>
		bool _disposed = false;
		#endregion
	}
}// namespace Dalsatec.IVI.NET2
