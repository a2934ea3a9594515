/*
 * Wraps the native library KE622X_32.dll in a disposable .NET class that owns one instrument
 * session handle. A constructor opens the session through the native init, InitWithOptions or
 * Reconnect entry and stores the handle. Every instance method then passes that handle to the
 * matching native function, converting bool arguments to 16-bit integers and ushort flags back to
 * bool. Each returned status goes through PInvoke.TestForError: a negative status becomes an
 * ExternalException carrying the driver's error text, and zero or positive statuses are returned
 * to the caller. Typed Get/Set helpers map a KE622XProperties value to a native attribute ID, and
 * Dispose or the finalizer closes the session once.
 */
namespace Dalsatec.IVI.NET
{
	using System;
	using System.Text;
	using System.Runtime.InteropServices;




	/// <summary>
	/// Implements IDisposable because it owns an unmanaged session that the garbage collector
	/// cannot release by itself. One instance matches one open session, from a constructor that
	/// succeeds until Dispose. The class takes no locks, so calls made on one instance from several
	/// threads reach the native library in whatever order they arrive.
	/// </summary>
	public class KE622X: IDisposable
	{




		/// <summary>
		/// Session handle that a native open call writes through its out parameter; it keeps
		/// whatever value was written even when that call failed. Every instance call passes it on
		/// unchanged, and Dispose sets it back to IntPtr.Zero after close, which is also the value
		/// the Dispose guard tests.
		/// </summary>
		private IntPtr _handle;
		/// <summary>
		/// Set by the first Dispose(bool) call, whether it comes from Dispose() or from the
		/// finalizer; once true, later calls skip close. No other method reads it, so calls made
		/// after disposal still go to the native side, carrying a zero handle.
		/// </summary>
		private bool _disposed;
		/// <summary>
		/// Private holder for the native entry points and the two status helpers. Every import uses
		/// the StdCall convention and an explicit EntryPoint with the KE622X_ prefix, so the C#
		/// names here need not match the exported names. String parameters are marshalled as ANSI,
		/// the DllImport default.
		/// </summary>
		private class PInvoke
		{


			/// <summary>
			/// Opens a session and returns the handle through the out parameter. The two ushort
			/// flags receive 1 or 0 from Convert.ToUInt16(bool) in the constructors.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_init")]
			public static extern int init(string Resource_Name, ushort ID_Query, ushort Reset_Device, out IntPtr Instrument_Handle);

			/// <summary>
			/// Same as init, plus Option_String, which is passed through unchanged; only the
			/// four-argument constructor calls it.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_InitWithOptions")]
			public static extern int InitWithOptions(string Resource_Name,	ushort ID_Query, ushort Reset_Device, string Option_String, out IntPtr Instrument_Handle);



			/// <summary>
			/// Like every configure import that follows, it takes the session handle first, and its
			/// only result is the int status it returns.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureRampSweep")]
			public static extern int ConfigureRampSweep(IntPtr Instrument_Handle, double Source_Range, int Ramp_Mode, double Start_Current_Level, double Stop_Current_Level, int Step_Count, double Compliance_Limit_Voltage, double Step_Width, int Cycle_Count);

			/// <summary>
			/// The three double arrays are marshalled as pointers to their first elements, and a
			/// null array goes across as a null pointer. Custom_Array_Size is passed as given and
			/// is never compared with any array's Length.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureCustomSweep")]
			public static extern int ConfigureCustomSweep(IntPtr Instrument_Handle, double Source_Range, int Custom_Array_Size, double[] Custom_Levels, double[] Custom_Compliance_Limits, double[] Custom_Step_Widths, int Cycle_Count);

			/// <summary>
			/// Phase_Mark_Channel is an int and Phase_Mark_Degrees a double; both pass through with
			/// no conversion.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureSourceStdWaveform")]
			public static extern int ConfigureSourceStdWaveform(IntPtr Instrument_Handle, int Waveform, double Amplitude, double Frequency, double DC_Offset, double Duty_Cycle, double Source_Range, double Compliance_Limit_Voltage, double Duration, double Phase_Mark_Degrees, int Phase_Mark_Channel);

			/// <summary>
			/// levelsArraySize travels separately from levels, so the count the native side
			/// receives is whatever the caller gives, not levels.Length.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureSourceArbWaveform")]
			public static extern int ConfigureSourceArbWaveform(IntPtr Instrument_Handle, int levelsArraySize, double[] levels, double Amplitude, double Frequency, double DC_Offset, double Source_Range, double Compliance_Limit_Voltage, double Duration, double Phase_Mark_Degrees, int Phase_Mark_Channel);

			/// <summary>
			/// The only configure import that also takes a channel name string; Enabled is the 0/1
			/// ushort from the public wrapper.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigurePhaseMark")]
			public static extern int ConfigurePhaseMark(IntPtr Instrument_Handle, string Channel_Name, int Output_Channel, double Phase, ushort Enabled);

			/// <summary>
			/// Takes the same argument shape as ConfigureTrigger and ConfigureMeasurementTrigger (a
			/// source int and a delay double), though each calls a different exported function.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureSourceTrigger")]
			public static extern int ConfigureSourceTrigger(IntPtr Instrument_Handle, int Trigger_Source, double Trigger_Delay__sec_);

			/// <summary>
			/// Seven plain int or double arguments; the public wrapper converts none of them.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureArmLayer")]
			public static extern int ConfigureArmLayer(IntPtr Instrument_Handle, int Count, int Trigger_Source, double Timer, int Trigger_Bypass, int Trigger_Link_Input_Line, int Trigger_Link_Output_Line, int Trigger_Output);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureTriggerLayer")]
			public static extern int ConfigureTriggerLayer(IntPtr Instrument_Handle, int Count, int Trigger_Source, double Delay, int Trigger_Bypass, int Trigger_Link_Input_Line, int Trigger_Link_Output_Line, int Trigger_Output);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureSourceBias")]
			public static extern int ConfigureSourceBias(IntPtr Instrument_Handle, int Function, double Range, double Level, double Compliance_Limit, int Standby_Mode);

			/// <summary>
			/// Enable_Pulsing is a ushort flag here, while Function and Standby_Mode are plain ints
			/// forwarded as given.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureSourceDC")]
			public static extern int ConfigureSourceDC(IntPtr Instrument_Handle, int Function, double Range, double Level, ushort Enable_Pulsing, double Compliance_Limit, int Standby_Mode);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureSourceRamp")]
			public static extern int ConfigureSourceRamp(IntPtr Instrument_Handle, int Function, double Range, int RampMode, double Start, double Stop, int Step_Count, ushort Enable_Pulsing, double Compliance_Limit, int Standby_Mode);

			/// <summary>
			/// LevelsArraySize is passed alongside Levels, with no check against the array length.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureSourceCustom")]
			public static extern int ConfigureSourceCustom(IntPtr Instrument_Handle, int Function, double Range, int LevelsArraySize, double[] Levels, ushort Enable_Pulsing, double Compliance_Limit, int Standby_Mode);

			/// <summary>
			/// Two arrays, each with its own count; the counts are passed as given, so levels and
			/// compliance limits may be sent with different counts.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureSourceCustomEx")]
			public static extern int ConfigureSourceCustomEx(IntPtr Instrument_Handle, int Function, double Range, int Levels_Array_Size, double[] Levels, int Compliance_Limits_Array_Size, double[] Compliance_Limits, 	ushort Enable_Pulsing, int Standby_Mode);

			/// <summary>
			/// Eleven parameters, all numeric; none are converted by the public wrapper.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureSourcePulseGenerator")]
			public static extern int ConfigureSourcePulseGenerator(IntPtr Instrument_Handle, int Function, double Range, int Shape, double Start_Level_Phase_0, double Start_Level_Phase_1, double Delta_Phase_0, double Delta_Phase_1, int Phase_Delta_Mode, double Compliance_Limit, int Standby_Mode);

			/// <summary>
			/// The first of four measurement-mode imports that take the handle plus numeric
			/// settings only.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureDeltaMode")]
			public static extern int ConfigureDeltaMode(IntPtr Instrument_Handle, double Current_Level_High, double Current_Level_Low, double Compliance_Limit_Voltage, double Delay_Post_Measurement, int Number_Of_Readings, double Measurement_Range, double Aperture_Time_PLC);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureDiffConductance")]
			public static extern int ConfigureDiffConductance(IntPtr Instrument_Handle, double Current_Level_Start, double Current_Level_Stop, double Current_Level_Step, double Current_Delta, double Compliance_Limit_Voltage, double Delay_Post_Measurement, double Measurement_Range, double Aperture_Time_PLC);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigurePulsedDelta")]
			public static extern int ConfigurePulsedDelta(IntPtr Instrument_Handle, double Current_Level_High, double Current_Level_Low, double Compliance_Limit_Voltage, double Pulse_Width, int Pulse_Count, int Pulse_Interval__PLC_, double Source_Range, double Measurement_Delay, int Measurement_Phases, double Measurement_Range);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigurePulsedRampDelta")]
			public static extern int ConfigurePulsedRampDelta(IntPtr Instrument_Handle, double Start_Current_Level, double Stop_Current_Level, int Step_Count, double Current_Level_Low, int RampMode, double Compliance_Limit_Voltage, double Pulse_Width, double Pulse_Interval__sec_, double Source_Range, double Measurement_Delay, int Measurement_Phases, double Measurement_Range);

			/// <summary>
			/// Takes a single flag besides the handle; the public wrapper turns its bool into 1 or
			/// 0.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureSourceInterlock")]
			public static extern int ConfigureSourceInterlock(IntPtr Instrument_Handle, ushort Enabled);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureSourceFilter")]
			public static extern int ConfigureSourceFilter(IntPtr Instrument_Handle, int Filter_Type, ushort Enabled);

			/// <summary>
			/// Step_Widths_Array_Size is passed separately from the Step_Widths array.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureSourceStepWidths")]
			public static extern int ConfigureSourceStepWidths(IntPtr Instrument_Handle, int Generator, int Step_Widths_Array_Size, double[] Step_Widths);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureMeasurement")]
			public static extern int ConfigureMeasurement(IntPtr Instrument_Handle, int Measurement_Function, double Range, double Resolution__absolute_);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureTrigger")]
			public static extern int ConfigureTrigger(IntPtr Instrument_Handle, int Trigger_Source, double Trigger_Delay__sec_);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureMultiPoint")]
			public static extern int ConfigureMultiPoint(IntPtr Instrument_Handle, int Trigger_Count, int Sample_Count, int Sample_Trigger, double Sample_Interval__sec_);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureMeasCompleteDest")]
			public static extern int ConfigureMeasCompleteDest(IntPtr Instrument_Handle, int Meas_Complete_Destination);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureStatistics")]
			public static extern int ConfigureStatistics(IntPtr Instrument_Handle, int Function);

			/// <summary>
			/// Four int settings forwarded as given; Buffer_Size here is a plain number sent to the
			/// instrument, unrelated to any managed buffer.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureBuffer")]
			public static extern int ConfigureBuffer(IntPtr Instrument_Handle, int Data_Elements, int Data_Format, int Buffer_Size, int Timestamp_Format);

			/// <summary>
			/// Takes the handle only.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ClearBuffer")]
			public static extern int ClearBuffer(IntPtr Instrument_Handle);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_EnableBuffer")]
			public static extern int EnableBuffer(IntPtr Instrument_Handle, ushort Enable_Buffer);

			/// <summary>
			/// PowerLine_Frequency goes across as a double.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigurePowerLineFrequency")]
			public static extern int ConfigurePowerLineFrequency(IntPtr Instrument_Handle, double PowerLine_Frequency);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureFilter")]
			public static extern int ConfigureFilter(IntPtr Instrument_Handle, int Filter_Type, int Count, double Window, ushort Enabled);

			/// <summary>
			/// TTL4_Level is the only flag; Level and TTL4_Mode stay ints.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureDO")]
			public static extern int ConfigureDO(IntPtr Instrument_Handle, int Level, double Time_Delay, int TTL4_Mode, ushort TTL4_Level);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureMeasurementTrigger")]
			public static extern int ConfigureMeasurementTrigger(IntPtr Instrument_Handle, int Trigger_Source, double Trigger_Delay__sec_);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureMath")]
			public static extern int ConfigureMath(IntPtr Instrument_Handle, int Function, ushort Enabled);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureMathMXB")]
			public static extern int ConfigureMathMXB(IntPtr Instrument_Handle, double m_Scale_factor, double b_Offset);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureComplianceTest")]
			public static extern int ConfigureComplianceTest(IntPtr Instrument_Handle, int Fail_Condition, ushort Enabled);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureComplianceTestOutput")]
			public static extern int ConfigureComplianceTestOutput(IntPtr Instrument_Handle, int Fail_Pattern);

			/// <summary>
			/// Sets the aperture time and its unit; GetApertureTimeInfo reads both back through out
			/// parameters.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureApertureTimeInfo")]
			public static extern int ConfigureApertureTimeInfo(IntPtr Instrument_Handle, double Aperture_Time, int Aperture_Time_Unit);

			/// <summary>
			/// Both out values are written by the native call, and the public wrapper hands them
			/// straight to its own out parameters.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_GetApertureTimeInfo")]
			public static extern int GetApertureTimeInfo(IntPtr Instrument_Handle, out double Aperture_Time, out int Aperture_Time_Units);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_EnableSource")]
			public static extern int EnableSource(IntPtr Instrument_Handle, int Generator, int Output_Action);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ControlSource")]
			public static extern int ControlSource(IntPtr Instrument_Handle, int Output_State);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_SaveArbWaveform")]
			public static extern int SaveArbWaveform(IntPtr Instrument_Handle, int Source_Waveform_Location, int Destination_Waveform_Location);

			/// <summary>
			/// [In, Out] makes the array's contents marshal both ways, so values the native code
			/// writes appear in the caller's array afterwards. Actual_Number_of_Points is returned
			/// through its own out parameter.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ReadMultiPoint")]
			public static extern int ReadMultiPoint(IntPtr Instrument_Handle, int Maximum_Time__ms_, int Array_Size, [In, Out] double[] Reading_Array, out int Actual_Number_of_Points);

			/// <summary>
			/// A StringBuilder is marshalled as a writable character buffer sized by its Capacity,
			/// and the text written into it appears in the caller's StringBuilder afterwards.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ReadMultiPointChar")]
			public static extern int ReadMultiPointChar(IntPtr Instrument_Handle, int Maximum_Time__ms_, int Array_Size, StringBuilder Reading_Array, out int Actual_Number_of_Points);

			/// <summary>
			/// Takes the handle only and, like the other imports, reports through its status.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_Initiate")]
			public static extern int Initiate(IntPtr Instrument_Handle);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_SendSoftwareTrigger")]
			public static extern int SendSoftwareTrigger(IntPtr Instrument_Handle);

			/// <summary>
			/// Same marshalling as ReadMultiPoint: the [In, Out] array and an out count.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_FetchMultiPoint")]
			public static extern int FetchMultiPoint(IntPtr Instrument_Handle, int Maximum_Time__ms_, int Array_Size, [In, Out] double[] Reading_Array, out int Actual_Number_of_Points);

			/// <summary>
			/// The text form of FetchMultiPoint, with a StringBuilder buffer and Array_Size passed
			/// separately.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_FetchMultiPointChar")]
			public static extern int FetchMultiPointChar(IntPtr Instrument_Handle, int Maximum_Time__ms_, int Array_Size, StringBuilder Reading_Array, out int Actual_Number_of_Points);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_Abort")]
			public static extern int Abort(IntPtr Instrument_Handle);

			/// <summary>
			/// The result flag comes back as a ushort; the public wrapper maps any nonzero value to
			/// true.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_IsOverRange")]
			public static extern int IsOverRange(IntPtr Instrument_Handle, double Measurement_Value, out ushort Is_Over_Range);

			/// <summary>
			/// Data is a single double out value.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_FetchStatistics")]
			public static extern int FetchStatistics(IntPtr Instrument_Handle, int Max_Time__ms_, out double Data);

			/// <summary>
			/// Test_Index goes in and Test_Status comes out, both ints.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_FetchTestStatus")]
			public static extern int FetchTestStatus(IntPtr Instrument_Handle, int Test_Index, out int Test_Status);

			/// <summary>
			/// SaveSetup, RecallSetup and SelectPowerOnSetup share one shape: the handle and a
			/// setup number.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_SaveSetup")]
			public static extern int SaveSetup(IntPtr Instrument_Handle, int Setup_Number);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_RecallSetup")]
			public static extern int RecallSetup(IntPtr Instrument_Handle, int Setup_Number);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_SelectPowerOnSetup")]
			public static extern int SelectPowerOnSetup(IntPtr Instrument_Handle, int Setup_Number);

			/// <summary>
			/// Service_Request comes back as a ushort flag that the public wrapper converts to
			/// bool.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_Spoll")]
			public static extern int Spoll(IntPtr Instrument_Handle, out ushort Service_Request);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ConfigureSRQEvents")]
			public static extern int ConfigureSRQEvents(IntPtr Instrument_Handle, int condition);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_EnableSRQEvents")]
			public static extern int EnableSRQEvents(IntPtr Instrument_Handle, ushort Enable);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_reset")]
			public static extern int reset(IntPtr Instrument_Handle);

			/// <summary>
			/// Self_Test_Result is a signed 16-bit out value, and the message is written into a
			/// caller-supplied StringBuilder.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_self_test")]
			public static extern int self_test(IntPtr Instrument_Handle, out short Self_Test_Result, StringBuilder Self_Test_Message);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ResetWithDefaults")]
			public static extern int ResetWithDefaults(IntPtr Instrument_Handle);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_Disable")]
			public static extern int Disable(IntPtr Instrument_Handle);

			/// <summary>
			/// Fills two caller-supplied StringBuilders; their capacities set the buffer sizes the
			/// native side receives.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_revision_query")]
			public static extern int revision_query(IntPtr Instrument_Handle, StringBuilder Instrument_Driver_Revision, StringBuilder Firmware_Revision);

			/// <summary>
			/// Error_Code comes back by out parameter and the text goes into the caller's
			/// StringBuilder.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_error_query")]
			public static extern int error_query(IntPtr Instrument_Handle, out int Error_Code, StringBuilder Error_Message);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_InvalidateAllAttributes")]
			public static extern int InvalidateAllAttributes(IntPtr Instrument_Handle);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ClearErrorInfo")]
			public static extern int ClearErrorInfo(IntPtr Instrument_Handle);

			/// <summary>
			/// Buffer_Size is an explicit argument, separate from the StringBuilder's capacity, and
			/// nothing here keeps the two in step.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_GetNextCoercionRecord")]
			public static extern int GetNextCoercionRecord(IntPtr Instrument_Handle, int Buffer_Size, StringBuilder Coercion_Record);

			/// <summary>
			/// Same shape as GetNextCoercionRecord: an explicit size plus a StringBuilder.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_GetNextInterchangeWarning")]
			public static extern int GetNextInterchangeWarning(IntPtr Instrument_Handle, int Buffer_Size, StringBuilder Interchange_Warning);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ClearInterchangeWarnings")]
			public static extern int ClearInterchangeWarnings(IntPtr Instrument_Handle);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ResetInterchangeCheck")]
			public static extern int ResetInterchangeCheck(IntPtr Instrument_Handle);

			/// <summary>
			/// Write_Buffer is marshalled as an ANSI string, and nothing is read back by this call.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_WriteInstrData")]
			public static extern int WriteInstrData(IntPtr Instrument_Handle, string Write_Buffer);


			/// <summary>
			/// Number_of_Bytes_To_Read is passed separately from the StringBuilder's capacity, and
			/// Num_Bytes_Read comes back by out parameter.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ReadInstrData")]
			public static extern int ReadInstrData(IntPtr Instrument_Handle, int Number_of_Bytes_To_Read, StringBuilder Read_Buffer, out int Num_Bytes_Read);

			/// <summary>
			/// Same shape as WriteInstrData, calling a different export.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_WriteInstrDataRemote")]
			public static extern int WriteInstrDataRemote(IntPtr Instrument_Handle, string Write_Buffer);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_ReadInstrDataRemote")]
			public static extern int ReadInstrDataRemote(IntPtr Instrument_Handle, int Number_of_Bytes_To_Read, StringBuilder Read_Buffer, out int Num_Bytes_Read);

			/// <summary>
			/// Takes no existing handle: like init, it produces one through the out parameter, here
			/// from Resource_Name alone.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_Reconnect")]
			public static extern int Reconnect(string Resource_Name, out IntPtr Instrument_Handle);

			/// <summary>
			/// Two int out values, passed straight to the public wrapper's out parameters.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_GetBufferInfo")]
			public static extern int GetBufferInfo(IntPtr Instrument_Handle, out int Timestamp_Type, out int Sample_Count);

			/// <summary>
			/// Start, Count and Array_Size are forwarded as given, with the same [In, Out] array
			/// marshalling as the multipoint reads.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_FetchBufferData")]
			public static extern int FetchBufferData(IntPtr Instrument_Handle, int Reading_Format, int Start, int Count, int Array_Size, [In, Out] double[] Reading_Array, out int Actual_Number_of_Points);

			/// <summary>
			/// The only import besides the open calls that takes no session handle; its int return
			/// is both the computed count and, when negative, an error status.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_StepCount")]
			public static extern int StepCount(double Start, double Stop, double StepSize);

			/// <summary>
			/// Called only from Dispose(bool), which ignores its status.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_close")]
			public static extern int close(IntPtr Instrument_Handle);

			/// <summary>
			/// Writes the text for Error_Code into the caller's buffer.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_error_message")]
			public static extern int error_message(IntPtr Instrument_Handle, int Error_Code, StringBuilder Error_Message_2);

			/// <summary>
			/// The attribute accessors start here; Attribute_ID is the int value of a
			/// KE622XProperties member, cast by the typed helpers at the end of the class.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_GetAttributeViInt32")]
			public static extern int GetAttributeViInt32(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, out int Attribute_Value);

			/// <summary>
			/// The double attribute getter, with the same channel name and ID arguments.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_GetAttributeViReal64")]
			public static extern int GetAttributeViReal64(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, out double Attribute_Value);

			/// <summary>
			/// Its return status also reports size: GetString treats a positive value as the buffer
			/// length the text needs.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_GetAttributeViString")]
			public static extern int GetAttributeViString(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, int Buffer_Size, StringBuilder Attribute_Value);



			/// <summary>
			/// Boolean attributes come back as a ushort, which GetBoolean converts.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_GetAttributeViBoolean")]
			public static extern int GetAttributeViBoolean(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, out ushort Attribute_Value);
			/// <summary>
			/// Returns a session value as a raw IntPtr.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_GetAttributeViSession")]
			public static extern int GetAttributeViSession(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, out IntPtr Attribute_Value);

			/// <summary>
			/// The setters mirror the getters, taking the value by value instead of as an out
			/// parameter.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_SetAttributeViInt32")]
			public static extern int SetAttributeViInt32(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, int Attribute_Value);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_SetAttributeViReal64")]
			public static extern int SetAttributeViReal64(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, double Attribute_Value);

			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_SetAttributeViString")]
			public static extern int SetAttributeViString(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, string Attribute_Value);

			/// <summary>
			/// The value goes across as a 0/1 ushort built by SetBoolean.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_SetAttributeViBoolean")]
			public static extern int SetAttributeViBoolean(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, ushort Attribute_Value);

			/// <summary>
			/// val is passed as a plain IntPtr value.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_SetAttributeViSession")]
			public static extern int SetAttributeViSession(IntPtr Instrument_Handle, string Channel_Name, int Attribute_ID, IntPtr Attribute_Value);

			/// <summary>
			/// Called only by ThrowError; a call with BufferSize 0 and a null Description serves as
			/// the size query there.
			/// </summary>
			[DllImport ("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_GetError")]
			public static extern int GetError(IntPtr Instrument_Handle, out int Code, int BufferSize, StringBuilder Description);

			/// <summary>
			/// Returns primary and secondary codes by out parameter and writes the elaboration text
			/// into a caller buffer.
			/// </summary>
			[DllImport("KE622X_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint="KE622X_GetErrorInfo")]
			public static extern int GetErrorInfo(IntPtr Instrument_Handle, out int Primary_Error, out int Secondary_Error, StringBuilder Error_Elaboration);

			/// <summary>
			/// Zero and positive statuses pass through unchanged: a status of 3 comes back as 3.
			/// Only a negative status reaches ThrowError, which always throws, so the return below
			/// runs only for status &gt;= 0.
			/// </summary>
			public static int TestForError(IntPtr handle, int status)
				{
				// Only the sign is tested; the code makes no other distinction among values.
				if (status < 0)
					ThrowError(handle, status);

				return status;
				}

			/// <summary>
			/// Builds the exception in two passes: the first GetError call asks for the text length
			/// with a zero size and a null buffer, and the second fills a StringBuilder of that
			/// capacity. The declared int result never reaches a caller, because every path ends in
			/// the throw.
			/// </summary>
			public static int ThrowError(IntPtr handle, int code)
				{
				int dummyCode;
				// dummyCode receives the driver's code but is discarded; the exception uses the
				// code argument instead.
				int size = PInvoke.GetError(handle, out dummyCode, 0, null);
				StringBuilder sb = new StringBuilder();
				// If the size query itself returns a negative value, the fill call is skipped and
				// the message is empty, so the error is still raised when its text cannot be read.
				if(size>=0)
				{
					// For example, a size of 80 sets capacity 80, and the second call passes 80,
					// so the driver writes into a buffer of the length it reported.
					sb.Capacity = size;
					PInvoke.GetError(handle, out dummyCode, size, sb);
				}
				// ExternalException.ErrorCode carries the original negative status, so callers can
				// branch on the code instead of parsing the text.
				throw new ExternalException(sb.ToString(), code);
				}




		}
		/// <summary>
		/// Runs only when Dispose() was never called, because Dispose() suppresses finalization; it
		/// passes false, but Dispose(bool) closes the session either way.
		/// </summary>
		~KE622X()
		{
			Dispose(false);
		}

		/// <summary>
		/// Chooses between opening a new session and reattaching by resource name; only the init
		/// path uses the fixed identity-query and reset flags.
		/// </summary>
		public KE622X(string Resource_Name, bool Reconnect)
		{
			// Fixed at true: this constructor always asks init for a reset.
			bool Reset_Device = true;
			int status;
			if(Reconnect)
			{
				// On this path the native Reconnect alone fills _handle, and no identity query or
				// reset flag is involved.
				status = PInvoke.Reconnect(Resource_Name, out _handle);
			}
			else
			{
				// Convert.ToUInt16(true) is 1, so both the identity query and the reset are
				// requested.
				status = PInvoke.init(Resource_Name, System.Convert.ToUInt16(true), System.Convert.ToUInt16(Reset_Device), out _handle);
			}
			// A negative status throws from the constructor, so the caller never receives the
			// object; the handle written so far is left to the finalizer.
			PInvoke.TestForError(_handle, status);
		}

		/// <summary>
		/// Lets the caller choose both flags; each bool becomes 1 or 0 for init.
		/// </summary>
		public KE622X(string Resource_Name, bool ID_Query, bool Reset_Device)
		{
			// init writes _handle before the status is checked on the next line.
			int status = PInvoke.init(Resource_Name, System.Convert.ToUInt16(ID_Query), System.Convert.ToUInt16(Reset_Device), out _handle);
			PInvoke.TestForError(_handle, status);
		}



		/// <summary>
		/// Adds Option_String, which is forwarded unchanged to InitWithOptions.
		/// </summary>
		public KE622X(string Resource_Name, bool ID_Query, bool Reset_Device, string Option_String)
		{
			// Same flag conversion as the three-argument constructor.
			int status = PInvoke.InitWithOptions(Resource_Name, System.Convert.ToUInt16(ID_Query), System.Convert.ToUInt16(Reset_Device), Option_String, out _handle);
			PInvoke.TestForError(_handle, status);
		}


		/// <summary>
		/// The pattern for every instance wrapper from here on: forward this._handle and the
		/// arguments, throw on a negative status, otherwise return the status. Nothing retries, and
		/// none of these methods checks whether the object was disposed.
		/// </summary>
		public int ConfigureRampSweep(double Source_Range, int Ramp_Mode, double Start_Current_Level, double Stop_Current_Level, int Step_Count, double Compliance_Limit_Voltage, double Step_Width, int Cycle_Count)
		{
			int result;
			result = PInvoke.ConfigureRampSweep(this._handle, Source_Range, Ramp_Mode, Start_Current_Level, Stop_Current_Level, Step_Count, Compliance_Limit_Voltage, Step_Width, Cycle_Count);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Custom_Array_Size and the three arrays are forwarded as given; the method itself checks
		/// no array for null or length.
		/// </summary>
		public int ConfigureCustomSweep(double Source_Range, int Custom_Array_Size, double[] Custom_Levels, double[] Custom_Compliance_Limits, double[] Custom_Step_Widths, int Cycle_Count)
		{
			int result;
			result = PInvoke.ConfigureCustomSweep(this._handle, Source_Range, Custom_Array_Size, Custom_Levels, Custom_Compliance_Limits, Custom_Step_Widths, Cycle_Count);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// All ten arguments pass through with no conversion.
		/// </summary>
		public int ConfigureSourceStdWaveform(int Waveform, double Amplitude, double Frequency, double DC_Offset, double Duty_Cycle, double Source_Range, double Compliance_Limit_Voltage, double Duration, double Phase_Mark_Degrees, int Phase_Mark_Channel)
		{
			int result;
			result = PInvoke.ConfigureSourceStdWaveform(this._handle, Waveform, Amplitude, Frequency, DC_Offset, Duty_Cycle, Source_Range, Compliance_Limit_Voltage, Duration, Phase_Mark_Degrees, Phase_Mark_Channel);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// levelsArraySize and levels are forwarded independently, as in the import.
		/// </summary>
		public int ConfigureSourceArbWaveform(int levelsArraySize, double[] levels, double Amplitude, double Frequency, double DC_Offset, double Source_Range, double Compliance_Limit_Voltage, double Duration, double Phase_Mark_Degrees, int Phase_Mark_Channel)
		{
			int result;
			result = PInvoke.ConfigureSourceArbWaveform(this._handle, levelsArraySize, levels, Amplitude, Frequency, DC_Offset, Source_Range, Compliance_Limit_Voltage, Duration, Phase_Mark_Degrees, Phase_Mark_Channel);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Enabled becomes 1 for true and 0 for false through Convert.ToUInt16.
		/// </summary>
		public int ConfigurePhaseMark(string Channel_Name, int Output_Channel, double Phase, bool Enabled)
		{
			int result;
			result = PInvoke.ConfigurePhaseMark(this._handle, Channel_Name, Output_Channel, Phase, System.Convert.ToUInt16(Enabled));
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Forwards the source and delay unchanged; only the status is inspected.
		/// </summary>
		public int ConfigureSourceTrigger(int Trigger_Source, double Trigger_Delay__sec_)
		{
			int result;
			result = PInvoke.ConfigureSourceTrigger(this._handle, Trigger_Source, Trigger_Delay__sec_);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// No argument is converted or range-checked here; limits are left to the native side.
		/// </summary>
		public int ConfigureArmLayer(int Count, int Trigger_Source, double Timer, int Trigger_Bypass, int Trigger_Link_Input_Line, int Trigger_Link_Output_Line, int Trigger_Output)
		{
			int result;
			result = PInvoke.ConfigureArmLayer(this._handle, Count, Trigger_Source, Timer, Trigger_Bypass, Trigger_Link_Input_Line, Trigger_Link_Output_Line, Trigger_Output);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Same argument shape as ConfigureArmLayer, with Delay in place of Timer.
		/// </summary>
		public int ConfigureTriggerLayer(int Count, int Trigger_Source, double Delay, int Trigger_Bypass, int Trigger_Link_Input_Line, int Trigger_Link_Output_Line, int Trigger_Output)
		{
			int result;
			result = PInvoke.ConfigureTriggerLayer(this._handle, Count, Trigger_Source, Delay, Trigger_Bypass, Trigger_Link_Input_Line, Trigger_Link_Output_Line, Trigger_Output);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Function and Standby_Mode are plain ints passed as given.
		/// </summary>
		public int ConfigureSourceBias(int Function, double Range, double Level, double Compliance_Limit, int Standby_Mode)
		{
			int result;
			result = PInvoke.ConfigureSourceBias(this._handle, Function, Range, Level, Compliance_Limit, Standby_Mode);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Enable_Pulsing goes across as 1 for true and 0 for false.
		/// </summary>
		public int ConfigureSourceDC(int Function, double Range, double Level, bool Enable_Pulsing, double Compliance_Limit, int Standby_Mode)
		{
			int result;
			result = PInvoke.ConfigureSourceDC(this._handle, Function, Range, Level, System.Convert.ToUInt16(Enable_Pulsing), Compliance_Limit, Standby_Mode);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Same bool-to-ushort conversion for Enable_Pulsing; Start, Stop and Step_Count are
		/// forwarded unchanged.
		/// </summary>
		public int ConfigureSourceRamp(int Function, double Range, int RampMode, double Start, double Stop, int Step_Count, bool Enable_Pulsing, double Compliance_Limit, int Standby_Mode)
		{
			int result;
			result = PInvoke.ConfigureSourceRamp(this._handle, Function, Range, RampMode, Start, Stop, Step_Count, System.Convert.ToUInt16(Enable_Pulsing), Compliance_Limit, Standby_Mode);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// The levels array and its count are forwarded separately, with no check that they agree.
		/// </summary>
		public int ConfigureSourceCustom(int Function, double Range, int LevelsArraySize, double[] Levels, bool Enable_Pulsing, double Compliance_Limit, int Standby_Mode)
		{
			int result;
			result = PInvoke.ConfigureSourceCustom(this._handle, Function, Range, LevelsArraySize, Levels, System.Convert.ToUInt16(Enable_Pulsing), Compliance_Limit, Standby_Mode);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Two arrays with two counts, each passed as given; Enable_Pulsing is the only converted
		/// argument.
		/// </summary>
		public int ConfigureSourceCustomEx(int Function, double Range, int Levels_Array_Size, double[] Levels, int Compliance_Limits_Array_Size, double[] Compliance_Limits, bool Enable_Pulsing, int Standby_Mode)
		{
			int result;
			result = PInvoke.ConfigureSourceCustomEx(this._handle, Function, Range, Levels_Array_Size, Levels, Compliance_Limits_Array_Size, Compliance_Limits, System.Convert.ToUInt16(Enable_Pulsing), Standby_Mode);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// All numeric arguments are forwarded in the import's order.
		/// </summary>
		public int ConfigureSourcePulseGenerator(int Function, double Range, int Shape, double Start_Level_Phase_0, double Start_Level_Phase_1, double Delta_Phase_0, double Delta_Phase_1, int Phase_Delta_Mode, double Compliance_Limit, int Standby_Mode)
		{
			int result;
			result = PInvoke.ConfigureSourcePulseGenerator(this._handle, Function, Range, Shape, Start_Level_Phase_0, Start_Level_Phase_1, Delta_Phase_0, Delta_Phase_1, Phase_Delta_Mode, Compliance_Limit, Standby_Mode);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// A status check follows, as in every wrapper; no value other than the status comes back.
		/// </summary>
		public int ConfigureDeltaMode(double Current_Level_High, double Current_Level_Low, double Compliance_Limit_Voltage, double Delay_Post_Measurement, int Number_Of_Readings, double Measurement_Range, double Aperture_Time_PLC)
		{
			int result;
			result = PInvoke.ConfigureDeltaMode(this._handle, Current_Level_High, Current_Level_Low, Compliance_Limit_Voltage, Delay_Post_Measurement, Number_Of_Readings, Measurement_Range, Aperture_Time_PLC);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Eight doubles pass through unchanged.
		/// </summary>
		public int ConfigureDiffConductance(double Current_Level_Start, double Current_Level_Stop, double Current_Level_Step, double Current_Delta, double Compliance_Limit_Voltage, double Delay_Post_Measurement, double Measurement_Range, double Aperture_Time_PLC)
		{
			int result;
			result = PInvoke.ConfigureDiffConductance(this._handle, Current_Level_Start, Current_Level_Stop, Current_Level_Step, Current_Delta, Compliance_Limit_Voltage, Delay_Post_Measurement, Measurement_Range, Aperture_Time_PLC);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Pulse_Interval__PLC_ is an int, unlike Pulse_Width, and is forwarded as such.
		/// </summary>
		public int ConfigurePulsedDelta(double Current_Level_High, double Current_Level_Low, double Compliance_Limit_Voltage, double Pulse_Width, int Pulse_Count, int Pulse_Interval__PLC_, double Source_Range, double Measurement_Delay, int Measurement_Phases, double Measurement_Range)
		{
			int result;
			result = PInvoke.ConfigurePulsedDelta(this._handle, Current_Level_High, Current_Level_Low, Compliance_Limit_Voltage, Pulse_Width, Pulse_Count, Pulse_Interval__PLC_, Source_Range, Measurement_Delay, Measurement_Phases, Measurement_Range);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Twelve arguments forwarded in order, with no conversion.
		/// </summary>
		public int ConfigurePulsedRampDelta(double Start_Current_Level, double Stop_Current_Level, int Step_Count, double Current_Level_Low, int RampMode, double Compliance_Limit_Voltage, double Pulse_Width, double Pulse_Interval__sec_, double Source_Range, double Measurement_Delay, int Measurement_Phases, double Measurement_Range)
		{
			int result;
			result = PInvoke.ConfigurePulsedRampDelta(this._handle, Start_Current_Level, Stop_Current_Level, Step_Count, Current_Level_Low, RampMode, Compliance_Limit_Voltage, Pulse_Width, Pulse_Interval__sec_, Source_Range, Measurement_Delay, Measurement_Phases, Measurement_Range);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// The only argument is the flag, converted to 1 or 0.
		/// </summary>
		public int ConfigureSourceInterlock(bool Enabled)
		{
			int result;
			result = PInvoke.ConfigureSourceInterlock(this._handle, System.Convert.ToUInt16(Enabled));
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Filter_Type stays an int; Enabled becomes 1 or 0.
		/// </summary>
		public int ConfigureSourceFilter(int Filter_Type, bool Enabled)
		{
			int result;
			result = PInvoke.ConfigureSourceFilter(this._handle, Filter_Type, System.Convert.ToUInt16(Enabled));
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Step_Widths_Array_Size is not compared with Step_Widths.Length.
		/// </summary>
		public int ConfigureSourceStepWidths(int Generator, int Step_Widths_Array_Size, double[] Step_Widths)
		{
			int result;
			result = PInvoke.ConfigureSourceStepWidths(this._handle, Generator, Step_Widths_Array_Size, Step_Widths);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Resolution__absolute_ is forwarded as given.
		/// </summary>
		public int ConfigureMeasurement(int Measurement_Function, double Range, double Resolution__absolute_)
		{
			int result;
			result = PInvoke.ConfigureMeasurement(this._handle, Measurement_Function, Range, Resolution__absolute_);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Same shape as ConfigureSourceTrigger and ConfigureMeasurementTrigger, but a different
		/// export.
		/// </summary>
		public int ConfigureTrigger(int Trigger_Source, double Trigger_Delay__sec_)
		{
			int result;
			result = PInvoke.ConfigureTrigger(this._handle, Trigger_Source, Trigger_Delay__sec_);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// The four counts and the interval go through unchanged.
		/// </summary>
		public int ConfigureMultiPoint(int Trigger_Count, int Sample_Count, int Sample_Trigger, double Sample_Interval__sec_)
		{
			int result;
			result = PInvoke.ConfigureMultiPoint(this._handle, Trigger_Count, Sample_Count, Sample_Trigger, Sample_Interval__sec_);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		public int ConfigureMeasCompleteDest(int Meas_Complete_Destination)
		{
			int result;
			result = PInvoke.ConfigureMeasCompleteDest(this._handle, Meas_Complete_Destination);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// One int argument besides the handle.
		/// </summary>
		public int ConfigureStatistics(int Function)
		{
			int result;
			result = PInvoke.ConfigureStatistics(this._handle, Function);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// The int settings are forwarded as given; no managed buffer is involved.
		/// </summary>
		public int ConfigureBuffer(int Data_Elements, int Data_Format, int Buffer_Size, int Timestamp_Format)
		{
			int result;
			result = PInvoke.ConfigureBuffer(this._handle, Data_Elements, Data_Format, Buffer_Size, Timestamp_Format);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Takes no arguments; after Dispose it still runs and passes a zero handle.
		/// </summary>
		public int ClearBuffer()
		{
			int result;
			result = PInvoke.ClearBuffer(this._handle);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Enable_Buffer becomes 1 or 0.
		/// </summary>
		public int EnableBuffer(bool Enable_Buffer)
		{
			int result;
			result = PInvoke.EnableBuffer(this._handle, System.Convert.ToUInt16(Enable_Buffer));
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		public int ConfigurePowerLineFrequency(double PowerLine_Frequency)
		{
			int result;
			result = PInvoke.ConfigurePowerLineFrequency(this._handle, PowerLine_Frequency);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Enabled is the only converted argument; Count and Window pass unchanged.
		/// </summary>
		public int ConfigureFilter(int Filter_Type, int Count, double Window, bool Enabled)
		{
			int result;
			result = PInvoke.ConfigureFilter(this._handle, Filter_Type, Count, Window, System.Convert.ToUInt16(Enabled));
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// TTL4_Level is the only bool here and becomes 1 or 0.
		/// </summary>
		public int ConfigureDO(int Level, double Time_Delay, int TTL4_Mode, bool TTL4_Level)
		{
			int result;
			result = PInvoke.ConfigureDO(this._handle, Level, Time_Delay, TTL4_Mode, System.Convert.ToUInt16(TTL4_Level));
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		public int ConfigureMeasurementTrigger(int Trigger_Source, double Trigger_Delay__sec_)
		{
			int result;
			result = PInvoke.ConfigureMeasurementTrigger(this._handle, Trigger_Source, Trigger_Delay__sec_);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Enabled becomes 1 or 0; Function is forwarded as given.
		/// </summary>
		public int ConfigureMath(int Function, bool Enabled)
		{
			int result;
			result = PInvoke.ConfigureMath(this._handle, Function, System.Convert.ToUInt16(Enabled));
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Both doubles pass through unchanged.
		/// </summary>
		public int ConfigureMathMXB(double m_Scale_factor, double b_Offset)
		{
			int result;
			result = PInvoke.ConfigureMathMXB(this._handle, m_Scale_factor, b_Offset);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Enabled becomes 1 or 0; Fail_Condition is forwarded as given.
		/// </summary>
		public int ConfigureComplianceTest(int Fail_Condition, bool Enabled)
		{
			int result;
			result = PInvoke.ConfigureComplianceTest(this._handle, Fail_Condition, System.Convert.ToUInt16(Enabled));
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		public int ConfigureComplianceTestOutput(int Fail_Pattern)
		{
			int result;
			result = PInvoke.ConfigureComplianceTestOutput(this._handle, Fail_Pattern);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// The value and its unit code are sent together in a single call.
		/// </summary>
		public int ConfigureApertureTimeInfo(double Aperture_Time, int Aperture_Time_Unit)
		{
			int result;
			result = PInvoke.ConfigureApertureTimeInfo(this._handle, Aperture_Time, Aperture_Time_Unit);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Both out parameters are filled by the native call before the status check runs.
		/// </summary>
		public int GetApertureTimeInfo(out double Aperture_Time, out int Aperture_Time_Units)
		{
			int result;
			result = PInvoke.GetApertureTimeInfo(this._handle, out Aperture_Time, out Aperture_Time_Units);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Generator and Output_Action are plain ints.
		/// </summary>
		public int EnableSource(int Generator, int Output_Action)
		{
			int result;
			result = PInvoke.EnableSource(this._handle, Generator, Output_Action);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		public int ControlSource(int Output_State)
		{
			int result;
			result = PInvoke.ControlSource(this._handle, Output_State);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Forwards both location numbers unchanged.
		/// </summary>
		public int SaveArbWaveform(int Source_Waveform_Location, int Destination_Waveform_Location)
		{
			int result;
			result = PInvoke.SaveArbWaveform(this._handle, Source_Waveform_Location, Destination_Waveform_Location);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// The caller owns and allocates Reading_Array; the [In, Out] marshalling puts the readings
		/// into that same array. Array_Size is not checked against Reading_Array.Length here.
		/// </summary>
		public int ReadMultiPoint(int Maximum_Time__ms_, int Array_Size, Double [] Reading_Array, out int Actual_Number_of_Points)
		{
			int result;
			result = PInvoke.ReadMultiPoint(this._handle, Maximum_Time__ms_, Array_Size, Reading_Array, out Actual_Number_of_Points);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// The StringBuilder's capacity sets the size of the marshalled buffer, and Array_Size is
		/// forwarded separately as given.
		/// </summary>
		public int ReadMultiPointChar(int Maximum_Time__ms_, int Array_Size, StringBuilder Reading_Array, out int Actual_Number_of_Points)
		{
			int result;
			result = PInvoke.ReadMultiPointChar(this._handle, Maximum_Time__ms_, Array_Size, Reading_Array, out Actual_Number_of_Points);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Takes no arguments beyond the handle.
		/// </summary>
		public int Initiate()
		{
			int result;
			result = PInvoke.Initiate(this._handle);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		public int SendSoftwareTrigger()
		{
			int result;
			result = PInvoke.SendSoftwareTrigger(this._handle);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Same contract as ReadMultiPoint: a caller-owned array filled in place, and a point count
		/// returned by out parameter.
		/// </summary>
		public int FetchMultiPoint(int Maximum_Time__ms_, int Array_Size, Double [] Reading_Array, out int Actual_Number_of_Points)
		{
			int result;
			result = PInvoke.FetchMultiPoint(this._handle, Maximum_Time__ms_, Array_Size, Reading_Array, out Actual_Number_of_Points);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// The caller must allocate the StringBuilder with the capacity it needs, because the
		/// method adds none.
		/// </summary>
		public int FetchMultiPointChar(int Maximum_Time__ms_, int Array_Size, StringBuilder Reading_Array, out int Actual_Number_of_Points)
		{
			int result;
			result = PInvoke.FetchMultiPointChar(this._handle, Maximum_Time__ms_, Array_Size, Reading_Array, out Actual_Number_of_Points);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// A negative status throws here as in any other wrapper.
		/// </summary>
		public int Abort()
		{
			int result;
			result = PInvoke.Abort(this._handle);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// The ushort flag is converted before the status check: 0 gives false, and any nonzero
		/// value, such as 1, gives true.
		/// </summary>
		public int IsOverRange(double Measurement_Value, out bool Is_Over_Range)
		{
			ushort Tmp_Is_Over_Range;
			int result;
			result = PInvoke.IsOverRange(this._handle, Measurement_Value, out Tmp_Is_Over_Range);
			Is_Over_Range = System.Convert.ToBoolean(Tmp_Is_Over_Range);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Data comes straight from the native out parameter.
		/// </summary>
		public int FetchStatistics(int Max_Time__ms_, out double Data)
		{
			int result;
			result = PInvoke.FetchStatistics(this._handle, Max_Time__ms_, out Data);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Test_Status comes straight from the native out parameter.
		/// </summary>
		public int FetchTestStatus(int Test_Index, out int Test_Status)
		{
			int result;
			result = PInvoke.FetchTestStatus(this._handle, Test_Index, out Test_Status);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// SaveSetup, RecallSetup and SelectPowerOnSetup each forward one setup number.
		/// </summary>
		public int SaveSetup(int Setup_Number)
		{
			int result;
			result = PInvoke.SaveSetup(this._handle, Setup_Number);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		public int RecallSetup(int Setup_Number)
		{
			int result;
			result = PInvoke.RecallSetup(this._handle, Setup_Number);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		public int SelectPowerOnSetup(int Setup_Number)
		{
			int result;
			result = PInvoke.SelectPowerOnSetup(this._handle, Setup_Number);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// The flag is converted before the status check: nonzero gives true.
		/// </summary>
		public int Spoll(out bool Service_Request)
		{
			ushort Tmp_Service_Request;
			int result;
			result = PInvoke.Spoll(this._handle, out Tmp_Service_Request);
			Service_Request = System.Convert.ToBoolean(Tmp_Service_Request);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// condition is forwarded as an int.
		/// </summary>
		public int ConfigureSRQEvents(int condition)
		{
			int result;
			result = PInvoke.ConfigureSRQEvents(this._handle, condition);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Enable becomes 1 or 0.
		/// </summary>
		public int EnableSRQEvents(bool Enable)
		{
			int result;
			result = PInvoke.EnableSRQEvents(this._handle, System.Convert.ToUInt16(Enable));
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Sends the reset through the open session; the handle is kept.
		/// </summary>
		public int reset()
		{
			int result;
			result = PInvoke.reset(this._handle);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Self_Test_Message must have enough capacity for the text, since the method passes it as
		/// is.
		/// </summary>
		public int self_test(out short Self_Test_Result, StringBuilder Self_Test_Message)
		{
			int result;
			result = PInvoke.self_test(this._handle, out Self_Test_Result, Self_Test_Message);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Takes no arguments beyond the handle.
		/// </summary>
		public int ResetWithDefaults()
		{
			int result;
			result = PInvoke.ResetWithDefaults(this._handle);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Takes no arguments beyond the handle.
		/// </summary>
		public int Disable()
		{
			int result;
			result = PInvoke.Disable(this._handle);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Both StringBuilders must be allocated by the caller with enough capacity; the method
		/// adds none.
		/// </summary>
		public int revision_query(StringBuilder Instrument_Driver_Revision, StringBuilder Firmware_Revision)
		{
			int result;
			result = PInvoke.revision_query(this._handle, Instrument_Driver_Revision, Firmware_Revision);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// The status of error_query itself also goes through TestForError, so a failure to read
		/// the error raises an exception instead of returning one.
		/// </summary>
		public int error_query(out int Error_Code, StringBuilder Error_Message)
		{
			int result;
			result = PInvoke.error_query(this._handle, out Error_Code, Error_Message);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Takes the handle only.
		/// </summary>
		public int InvalidateAllAttributes()
		{
			int result;
			result = PInvoke.InvalidateAllAttributes(this._handle);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Takes the handle only.
		/// </summary>
		public int ClearErrorInfo()
		{
			int result;
			result = PInvoke.ClearErrorInfo(this._handle);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Buffer_Size and the StringBuilder's capacity are both the caller's job, and the method
		/// keeps no link between them.
		/// </summary>
		public int GetNextCoercionRecord(int Buffer_Size, StringBuilder Coercion_Record)
		{
			int result;
			result = PInvoke.GetNextCoercionRecord(this._handle, Buffer_Size, Coercion_Record);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Same contract as GetNextCoercionRecord.
		/// </summary>
		public int GetNextInterchangeWarning(int Buffer_Size, StringBuilder Interchange_Warning)
		{
			int result;
			result = PInvoke.GetNextInterchangeWarning(this._handle, Buffer_Size, Interchange_Warning);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Takes the handle only.
		/// </summary>
		public int ClearInterchangeWarnings()
		{
			int result;
			result = PInvoke.ClearInterchangeWarnings(this._handle);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		public int ResetInterchangeCheck()
		{
			int result;
			result = PInvoke.ResetInterchangeCheck(this._handle);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// The string is sent as ANSI text with no added terminator or framing.
		/// </summary>
		public int WriteInstrData(string Write_Buffer)
		{
			int result;
			result = PInvoke.WriteInstrData(this._handle, Write_Buffer);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Num_Bytes_Read is copied from the native out parameter; the StringBuilder holds the
		/// text.
		/// </summary>
		public int ReadInstrData(int Number_of_Bytes_To_Read, StringBuilder Read_Buffer, out int Num_Bytes_Read)
		{
			int result;
			result = PInvoke.ReadInstrData(this._handle, Number_of_Bytes_To_Read, Read_Buffer, out Num_Bytes_Read);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Same as WriteInstrData, calling a different export.
		/// </summary>
		public int WriteInstrDataRemote(string Write_Buffer)
		{
			int result;
			result = PInvoke.WriteInstrDataRemote(this._handle, Write_Buffer);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Same buffer contract as ReadInstrData.
		/// </summary>
		public int ReadInstrDataRemote(int Number_of_Bytes_To_Read, StringBuilder Read_Buffer, out int Num_Bytes_Read)
		{
			int result;
			result = PInvoke.ReadInstrDataRemote(this._handle, Number_of_Bytes_To_Read, Read_Buffer, out Num_Bytes_Read);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Both out values are copied from the native call.
		/// </summary>
		public int GetBufferInfo(out int Timestamp_Type, out int Sample_Count)
		{
			int result;
			result = PInvoke.GetBufferInfo(this._handle, out Timestamp_Type, out Sample_Count);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Start, Count and Array_Size are forwarded unchanged, and the caller's Reading_Array is
		/// filled in place.
		/// </summary>
		public int FetchBufferData(int Reading_Format, int Start, int Count, int Array_Size, Double [] Reading_Array, out int Actual_Number_of_Points)
		{
			int result;
			result = PInvoke.FetchBufferData(this._handle, Reading_Format, Start, Count, Array_Size, Reading_Array, out Actual_Number_of_Points);
			PInvoke.TestForError(this._handle, result);
			return result;
		}
		/// <summary>
		/// Static, so it needs no open session. A non-negative native result is the step count
		/// itself: a result of 11 is returned as 11. A negative result throws.
		/// </summary>
		public static int StepCount(double Start, double Stop, double StepSize)
		{
			int result;
			result = PInvoke.StepCount(Start, Stop, StepSize);
			// With no session, IntPtr.Zero is passed so that ThrowError asks GetError for the text
			// with a zero handle.
			PInvoke.TestForError(System.IntPtr.Zero, result);
			return result;
		}


		/// <summary>
		/// The explicit release path: closes the session through Dispose(true), then stops the
		/// finalizer from running later.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);

			// Called after Dispose(true), so the finalizer is skipped because close has already
			// run.
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Close runs whether or not disposing is true, because the session handle is unmanaged and
		/// must be released from the finalizer as well. The status from close is ignored, so
		/// disposing never throws for a driver error. The _disposed flag makes a second Dispose or
		/// a later finalizer call a no-op. A finalizer also runs for an instance whose constructor
		/// threw; a zero handle means init opened no session (or its driver never loaded), so
		/// close is not called.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!_disposed && _handle != System.IntPtr.Zero)
			{
				// Free unmanaged instance resources
				PInvoke.close(_handle);
				// With the handle zeroed, later instance calls pass IntPtr.Zero instead of the
				// closed handle.
				_handle = System.IntPtr.Zero;
			}
			// Set even when the handle was already zero, so an instance whose open call failed is
			// still marked disposed.
			_disposed = true;
		}

		/// <summary>
		/// Public setter for an int attribute on a named channel: the enum value is cast to int to
		/// form the attribute ID, and a negative status throws.
		/// </summary>
		public void SetInt32(KE622XProperties propertyId, string repeatedCapabilityOrChannel, int val)
		{
			PInvoke.TestForError(_handle, PInvoke.SetAttributeViInt32(_handle, repeatedCapabilityOrChannel, (int)propertyId, val));
		}

		/// <summary>
		/// Private by default accessibility; passes an empty string as the channel name.
		/// </summary>
		void SetInt32(KE622XProperties propertyId, int val)
		{
			SetInt32(propertyId, "", val);
		}

		/// <summary>
		/// Public getter that throws on a negative status and otherwise returns the value written
		/// through the out parameter.
		/// </summary>
		public int GetInt32(KE622XProperties propertyId, string repeatedCapabilityOrChannel)
		{
			int result;
			PInvoke.TestForError(_handle, PInvoke.GetAttributeViInt32(_handle, repeatedCapabilityOrChannel, (int)propertyId, out result));
			return result;
		}

		/// <summary>
		/// Shorthand with an empty channel name.
		/// </summary>
		private int GetInt32(KE622XProperties propertyId)
		{
			return GetInt32(propertyId, "");
		}

		/// <summary>
		/// Same shape as SetInt32, for double attributes.
		/// </summary>
		public void SetDouble(KE622XProperties propertyId, string repeatedCapabilityOrChannel, double val)
		{
			PInvoke.TestForError(_handle, PInvoke.SetAttributeViReal64(_handle, repeatedCapabilityOrChannel, (int)propertyId, val));
		}

		/// <summary>
		/// Private by default accessibility; passes an empty string as the channel name.
		/// </summary>
		void SetDouble(KE622XProperties propertyId, double val)
		{
			SetDouble(propertyId, "", val);
		}

		/// <summary>
		/// Same shape as GetInt32, for double attributes.
		/// </summary>
		public double GetDouble(KE622XProperties propertyId, string repeatedCapabilityOrChannel)
		{
			double result;
			PInvoke.TestForError(_handle, PInvoke.GetAttributeViReal64(_handle, repeatedCapabilityOrChannel, (int)propertyId, out result));
			return result;
		}

		/// <summary>
		/// Shorthand with an empty channel name.
		/// </summary>
		private double GetDouble(KE622XProperties propertyId)
		{
			return GetDouble(propertyId, "");
		}

		/// <summary>
		/// Convert.ToUInt16 turns true into 1 and false into 0 before the native call.
		/// </summary>
		public void SetBoolean(KE622XProperties propertyId, string repeatedCapabilityOrChannel, bool val)
		{
			PInvoke.TestForError(_handle, PInvoke.SetAttributeViBoolean(_handle, repeatedCapabilityOrChannel, (int)propertyId, Convert.ToUInt16(val)));
		}

		/// <summary>
		/// Private by default accessibility; passes an empty string as the channel name.
		/// </summary>
		void SetBoolean(KE622XProperties propertyId, bool val)
		{
			SetBoolean(propertyId, "", val);
		}

		/// <summary>
		/// Reads the flag as a ushort, then converts it.
		/// </summary>
		public bool GetBoolean(KE622XProperties propertyId, string repeatedCapabilityOrChannel)
		{
			ushort result;
			PInvoke.TestForError(_handle, PInvoke.GetAttributeViBoolean(_handle, repeatedCapabilityOrChannel, (int)propertyId, out result));
			// Any nonzero ushort maps to true: both 1 and 0xFFFF give true, and only 0 gives
			// false.
			return Convert.ToBoolean(result);
		}

		/// <summary>
		/// Shorthand with an empty channel name.
		/// </summary>
		private bool GetBoolean(KE622XProperties propertyId)
		{
			return GetBoolean(propertyId, "");
		}

		/// <summary>
		/// val is marshalled as an ANSI string.
		/// </summary>
		public void SetString(KE622XProperties propertyId, string repeatedCapabilityOrChannel, string val)
		{
			PInvoke.TestForError(_handle, PInvoke.SetAttributeViString(_handle, repeatedCapabilityOrChannel, (int)propertyId, val));
		}

		/// <summary>
		/// Private by default accessibility; passes an empty string as the channel name.
		/// </summary>
		void SetString(KE622XProperties propertyId, string val)
		{
			SetString(propertyId, "", val);
		}

		public string GetString(KE622XProperties propertyId, string repeatedCapabilityOrChannel)
		{
			// A buffer of 512 is tried first; a positive status gives the size the driver
			// needs, and the call is repeated with a buffer of that size.
			StringBuilder result = new StringBuilder(512);
			// 512 is passed as Buffer_Size, the same as the initial capacity.
			int status = PInvoke.GetAttributeViString(_handle, repeatedCapabilityOrChannel, (int)propertyId, 512, result);
			// ThrowError always throws, so this branch never reaches the return.
			if (status < 0)
				PInvoke.ThrowError(_handle, status);
			else if (status > 0)
			{
				// For example, a status of 1024 raises the capacity to 1024, and the second call
				// passes 1024 as Buffer_Size; a status of 0 skips this branch and keeps the first
				// result.
				result.Capacity = status;
				// Only a negative status from this second call throws; a positive one is not acted
				// on, and the text as filled is returned.
				PInvoke.TestForError(_handle, PInvoke.GetAttributeViString(_handle, repeatedCapabilityOrChannel, (int)propertyId, status, result));
			}
			// Returns the text as the StringBuilder holds it after the last native call.
			return result.ToString();
		}

		/// <summary>
		/// Shorthand with an empty channel name.
		/// </summary>
		private string GetString(KE622XProperties propertyId)
		{
			return GetString(propertyId, "");
		}

		/// <summary>
		/// The IntPtr is passed by value, and this class keeps no reference to val.
		/// </summary>
		public void SetSession(KE622XProperties propertyId, string repeatedCapabilityOrChannel, IntPtr val)
		{
			PInvoke.TestForError(_handle, PInvoke.SetAttributeViSession(_handle, repeatedCapabilityOrChannel, (int)propertyId, val));
		}

		/// <summary>
		/// Private by default accessibility; passes an empty string as the channel name.
		/// </summary>
		void SetSession(KE622XProperties propertyId, IntPtr val)
		{
			SetSession(propertyId, "", val);
		}

		/// <summary>
		/// Returns the raw IntPtr from the driver; this class neither tracks it nor closes it.
		/// </summary>
		public IntPtr GetSession(KE622XProperties propertyId, string repeatedCapabilityOrChannel)
		{
			IntPtr result;
			PInvoke.TestForError(_handle, PInvoke.GetAttributeViSession(_handle, repeatedCapabilityOrChannel, (int)propertyId, out result));
			return result;
		}

		/// <summary>
		/// Shorthand with an empty channel name.
		/// </summary>
		private IntPtr GetSession(KE622XProperties propertyId)
		{
			return GetSession(propertyId, "");
		}
	}
}
