/*
 * Runs the picoammeter driver class against instruments on GPIB2 addresses and one TCPIP name,
 * most tests opening through Open, which leaves the voltage source driving a 1e9 ohm load so that
 * a reading is volts / 1e9. Readings are traced through the sense functions, the filter, median,
 * relative, math and limit stages, the buffer and statistics, and refused calls are checked for
 * their ExternalException and for leaving state unchanged. State left on an address carries into
 * the next session on it, which the open and power-on setup tests depend on.
 * ConstructWithoutDriver is also called from the current-source tests.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Text;
using Dalsatec.IVI.NET2;
using Xunit;
using K = Dalsatec.IVI.NET2.KE6485Constants;

namespace Dalsatec.Tests
{
	public class KE6485Tests
	{
		/// <summary>
		/// Same write-then-read as the current-source helper: up to 256 characters, trailing
		/// newline dropped.
		/// </summary>
		static string Query(KE6485 k, string q)
		{
			k.WriteInstrData(q);
			StringBuilder sb = new StringBuilder(256);
			int n;
			k.ReadInstrData(256, sb, out n);
			return sb.ToString().TrimEnd('\n');
		}

		// The simulated load across the voltage source, in ohms.
		const double Load = 1e9;

		// A session on a freshly reset picoammeter, its source driving volts into the load.
		static KE6485 Open(int address, double volts, string options = "")
		{
			// 50 V range and 2.5e-5 compliance; EnableSource then drives the DC level at once, so
			// the first reading is already volts / 1e9.
			KE6485 k = new KE6485("GPIB2::" + address + "::INSTR", true, true, options);
			k.ConfigureSourceDC(K.DcVolts, 50, volts, false, 2.5e-5, K.StandbyOff);
			k.EnableSource(K.SourceDc, K.ImmediateOn);
			return k;
		}

		/// <summary>
		/// Fails the test at once if fewer than count readings came back.
		/// </summary>
		static double[] Read(KE6485 k, int count)
		{
			double[] r = new double[count];
			int n;
			k.ReadMultiPoint(1000, count, r, out n);
			Assert.Equal(count, n);
			return r;
		}

		// Builds a wrapper from a copy of the library whose driver can't be loaded, then runs the
		// finalizer of the half-built object: it must not call the driver again and end the process.
		internal static void ConstructWithoutDriver(string type, params object[] args)
		{
			// SetDllImportResolver can be set only once per assembly, so each call loads its own
			// copy of the library to set it on, apart from the copy the other tests use.
			Assembly copy = new AssemblyLoadContext(type).LoadFromAssemblyPath(typeof(KE6485).Assembly.Location);
			// Every native library lookup fails, so the constructor throws before any session
			// exists.
			NativeLibrary.SetDllImportResolver(copy, (name, assembly, path) => throw new DllNotFoundException(name));
			// Reflection wraps the constructor's exception in TargetInvocationException; the inner
			// one must be the DllNotFoundException.
			Exception e = Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(copy.GetType(type), args));
			Assert.IsType<DllNotFoundException>(e.InnerException);
			// Collecting and waiting runs the half-built object's finalizer now, inside this test,
			// instead of at some later point.
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		[Fact]
		public void OpensEveryWayAndReconnectFindsTheInstrumentAsLeft()
		{
			// The range left by the first session is found by the next two, one of them opened by
			// a shortened name with options.
			const string name = "TCPIP0::picoammeter::INSTR";
			using (KE6485 k = new KE6485(name, true, true))
			{
				Assert.StartsWith("SIMULATED INSTRUMENTS,MODEL 6485,", Query(k, "*IDN?"));
				k.WriteInstrData("SENS:CURR:RANG 2e-6");
			}
			using (KE6485 k = new KE6485(name, true))
				Assert.Equal("2e-6", Query(k, "SENS:CURR:RANG?"));
			using (KE6485 k = new KE6485("tcpip::picoammeter", true, false, "RangeCheck=0,DriverSetup=Model:6485"))
				Assert.Equal("2e-6", Query(k, "SENS:CURR:RANG?"));
			using (KE6485 k = new KE6485(name, true, true))
			{
				// On this session the range query is refused and leaves -113 in the error queue.
				k.WriteInstrData("SENS:CURR:RANG?");
				Assert.Equal("-113,\"Undefined header\"", Query(k, "SYST:ERR?"));
			}
		}

		[Fact]
		public void BadNamesAndCallsAfterDisposeThrowTheDriversTextAndCode()
		{
			// A serial name without a number can't be found, and Cache=maybe isn't a valid option
			// value.
			ExternalException e = Assert.Throws<ExternalException>(() => new KE6485("ASRL::INSTR", true));
			Assert.Equal(unchecked((int)0xBFFF0011), e.ErrorCode);
			Assert.Equal("Insufficient location information or resource not present in the system: ASRL::INSTR", e.Message);
			e = Assert.Throws<ExternalException>(() => new KE6485("ASRL3::INSTR", true, true, "Cache=maybe"));
			Assert.Equal("Invalid option value in the option string: Cache=maybe", e.Message);
			// Once disposed, the session fails further calls with the invalid-session code.
			KE6485 k = new KE6485("ASRL3::INSTR", false, true);
			k.Dispose();
			e = Assert.Throws<ExternalException>(() => k.WriteInstrData("*RST"));
			Assert.Equal(unchecked((int)0xBFFF000E), e.ErrorCode);
			ConstructWithoutDriver("Dalsatec.IVI.NET2.KE6485", "GPIB2::9::INSTR", true, true);
		}
	
		[Fact]
		public void EachFunctionMeasuresTheLoad()
		{
			using (KE6485 k = Open(1, 10))
			{
				double reading;
				// 10 V into 1e9 ohm reads 1e-8 A.
				k.Read(100, out reading);
				Assert.Equal(10 / Load, reading, 1e-20);
				// AutoRangeOff turns auto-ranging off and holds the range that the present 10 nA reads on.
				k.ConfigureMeasurement(K.DcCurrent, K.AutoRangeOff, 1e-12);
				Assert.False(k.GetBoolean(KE6485Properties.DciRangeAutoEnabled, ""));
				Assert.Equal(20e-9, k.GetDouble(KE6485Properties.DciRange, ""));
				// DC volts reads the source's 10 V, and resistance reads volts over current, 1e9.
				k.ConfigureDCVSense(20, 1, false, false, false);
				k.ConfigureMeasurement(K.DcVolts, K.AutoRangeOn, 1e-6);
				k.Read(100, out reading);
				Assert.Equal(10, reading, 9);
				k.ConfigureRESSense(2e12, 1, false, true);
				k.ConfigureMeasurement(K._2WireRes, K.AutoRangeOn, 1);
				k.Read(100, out reading);
				Assert.Equal(Load, reading, 0);
				// Charge: 10 nA over 5 line cycles at 50 Hz, 0.1 s, is 1e-9.
				k.ConfigurePowerLineFrequency(50);
				k.ConfigureCHARGESense(2e-6, 5, false, true, 1e-6);
				k.ConfigureMeasurement(K.Charge, K.AutoRangeOn, 1e-12);
				k.Read(100, out reading);
				Assert.Equal(10 / Load * 5 / 50, reading, 1e-20);
				// The aperture is the present function's, one value both ways.
				k.ConfigureApertureTimeInfo(2, K.PowerLineCycles);
				k.Read(100, out reading);
				// 2 cycles at 50 Hz is 0.04 s, so 4e-10.
				Assert.Equal(10 / Load * 2 / 50, reading, 1e-20);
				// The charge aperture set to 3 through the sense call is what GetApertureTimeInfo
				// reports.
				k.ConfigureCHARGESense(2e-6, 3, false, true, 1e-6);
				double aperture;
				int unit;
				k.GetApertureTimeInfo(out aperture, out unit);
				Assert.Equal(3, aperture);
				k.ConfigureApertureTimeInfo(0.02, 0); // seconds: 1 line cycle at 50 Hz
				Assert.Equal(1, k.GetDouble(KE6485Properties.ChargeApertureTime, ""), 9);
				k.ConfigureDCISense(2e-9, 1, false, false);
				// 10 nA on the fixed 2 nA range overflows to 9.9e37.
				k.ConfigureMeasurement(K.DcCurrent, 2e-9, 1e-12);
				k.Read(100, out reading);
				Assert.Equal(9.9e37, reading);
				k.ConfigureApertureTimeInfo(0.5, K.PowerLineCycles);
				k.GetApertureTimeInfo(out aperture, out unit);
				Assert.Equal(0.5, aperture);
				k.ConfigureAutoZeroMode(K.AutoZeroOff);
				Assert.Equal(K.AutoZeroOff, k.GetInt32(KE6485Properties.AutoZero, ""));
				k.ConfigureAutoRangeLimitGroup(1);
				// Limits of 2 mA upper and 2 nA lower; passing them reversed is refused.
				k.ConfigureAutoRangeLimits(2e-3, 2e-9);
				Assert.Equal(2e-3, k.GetDouble(KE6485Properties.DciAutoRangeUlimit, ""));
				Assert.Throws<ExternalException>(() => k.ConfigureAutoRangeLimits(2e-9, 2e-3));
				// Auto-ranging stays within the limits: 10 nA overflows the 2 nA range.
				k.ConfigureMeasurement(K.DcCurrent, K.AutoRangeOn, 1e-12);
				k.ConfigureAutoRangeLimits(2e-9, 2e-9);
				k.Read(100, out reading);
				Assert.Equal(9.9e37, reading);
			}
		}

		[Fact]
		public void TheTriggerModelIsStored()
		{
			using (KE6485 k = Open(2, 10))
			{
				// Each call's value is read back from its own attribute below.
				k.ConfigureTrigger(K.External, 0.5);
				k.ConfigureTriggerSlope(K.Negative);
				k.ConfigureSourceTrigger(K.Tlink3, 0.01);
				k.ConfigureArmLayer(2, K.Pstest, 1, K.BypassOnce, 1, 2, 0);
				k.ConfigureTriggerLayer(4, K.Tlink, 0.1, K.BypassNever, 3, 4, 0);
				k.ConfigureMultiPoint(2, 3, K.Interval, 0.1);
				k.ConfigureMeasCompleteDest(K.None);
				k.ConfigureMeasCompleteDest(K.Tlink6);
				Assert.Equal(K.Tlink6, k.GetInt32(KE6485Properties.MeasCompleteDest, ""));
				Assert.Equal(K.External, k.GetInt32(KE6485Properties.TriggerSource, ""));
				Assert.Equal(K.Negative, k.GetInt32(KE6485Properties.TriggerSlope, ""));
				Assert.Equal(0.01, k.GetDouble(KE6485Properties.SourceDelay, ""));
				Assert.Equal(K.Pstest, k.GetInt32(KE6485Properties.ArmSource, ""));
				Assert.Equal(4, k.GetInt32(KE6485Properties.TrigCount, ""));
				Assert.Equal(3, k.GetInt32(KE6485Properties.SampleCount, ""));
				// 7 isn't a slope value.
				Assert.Throws<ExternalException>(() => k.ConfigureTriggerSlope(7));
			}
		}

		[Fact]
		public void ReadingsAreTheCurrentThroughTheLoad()
		{
			using (KE6485 k = Open(3, 20))
			{
				// 20 V gives 2e-8 A; 2 triggers of 2 samples make four readings.
				k.ConfigureMultiPoint(2, 2, K.Immediate, 0.01);
				double[] r = Read(k, 4);
				Assert.All(r, x => Assert.Equal(20 / Load, x, 1e-20));
				double reading;
				k.Fetch(10, out reading);
				Assert.Equal(20 / Load, reading, 1e-20);
				StringBuilder sb = new StringBuilder(64);
				int n;
				k.FetchMultiPointChar(10, 64, sb, out n);
				Assert.Equal("2e-08,2e-08,2e-08,2e-08", sb.ToString());
				// Ten characters can't hold 2e-08,2e-08, eleven, so one reading comes back.
				k.ReadMultiPointChar(10, 10, sb, out n);
				Assert.Equal(1, n);
				// After Abort a fetch fails; with a software trigger, the fetch fails until
				// SendSoftwareTrigger.
				k.Abort();
				Assert.Throws<ExternalException>(() => k.Fetch(10, out reading));
				k.ConfigureTrigger(K.SoftwareTrig, 0);
				k.Initiate();
				Assert.Throws<ExternalException>(() => k.FetchMultiPoint(5, 4, r, out n));
				k.SendSoftwareTrigger();
				k.FetchMultiPoint(5, 4, r, out n);
				Assert.Equal(4, n);
				bool over;
				// On the 2 nA range 2e-8 is over and 1e-9 isn't.
				k.ConfigureMeasurement(K.DcCurrent, 2e-9, 1e-12);
				k.IsOverRange(20 / Load, out over);
				Assert.True(over);
				k.IsOverRange(1e-9, out over);
				Assert.False(over);
				// With the output off the reading is 0.
				k.ControlSource(K.OutputDisabled);
				k.ConfigureTrigger(K.Immediate, 0);
				k.Read(10, out reading);
				Assert.Equal(0.0, reading);
			}
		}

		[Fact]
		public void ProcessingRunsFilterMedianRelativeMathLimitsInOrder()
		{
			using (KE6485 k = Open(4, 10))
			{
				// Ramp 10, 20, 30 V reads 1e-8, 2e-8, 3e-8.
				k.ConfigureSourceRamp(K.DcVolts, 50, K.Linear, 10, 30, 3, false, 2.5e-5, K.StandbyOff);
				k.EnableSource(K.SourceRamp, K.ImmediateOn);
				k.ConfigureMultiPoint(1, 3, K.Immediate, 0.01);
				// A moving filter of 2: 1e-8, then (1 + 2) / 2 and (2 + 3) / 2 times 1e-8.
				k.ConfigureFilter(K.FilterMoving, 2, 0, true);
				Assert.Equal(new[] { 1e-8, 1.5e-8, 2.5e-8 }, Read(k, 3), new Close(1e-20));
				k.ConfigureFilter(K.FilterMoving, 2, 0, false);
				// The third reading is the median of 1, 2 and 3 e-8, 2e-8.
				k.ConfigureMedianFilter(1, true);
				Assert.Equal(new[] { 1e-8, 2e-8, 2e-8 }, Read(k, 3), new Close(1e-20));
				k.ConfigureMedianFilter(1, false);
				k.ConfigureRelative(0, true);
				k.AcquireNewRelativeReference();
				Assert.Equal(1e-8, k.GetDouble(KE6485Properties.RelativeReference, ""), 1e-20);
				k.ConfigureMath(K.MathMxb, true);
				k.ConfigureMathMXB(2, 1e-9);
				// Relative, then MXB: (x - 1e-8) × 2 + 1e-9 gives 1e-9, 2.1e-8 and 4.1e-8; the
				// last relative result is 3e-8 - 1e-8.
				Assert.Equal(new[] { 1e-9, 2.1e-8, 4.1e-8 }, Read(k, 3), new Close(1e-20));
				Assert.Equal(2e-8, k.GetDouble(KE6485Properties.LastRelativeResult, ""), 1e-20);
				k.ConfigureRelative(0, false);
				// As a percent of the acquired 1e-8 reference the readings are 100, 200 and 300; a
				// 2e-8 reference halves them.
				k.AcquireNewPercentReference();
				k.ConfigureMath(K.MathPercent, true);
				Assert.Equal(new[] { 100.0, 200, 300 }, Read(k, 3), new Close(1e-9));
				k.ConfigureMathPercent(2e-8);
				Assert.Equal(new[] { 50.0, 100, 150 }, Read(k, 3), new Close(1e-9));
				k.ConfigureMath(K.MathLog10, true);
				// log10(3e-8) = -7.5229.
				Assert.Equal(-7.5228787, Read(k, 3)[2], 6);
				k.ConfigureMath(K.MathReciprocal, false);
				k.ConfigureLimit(1, 2.5e-8, 0.5e-8, true);
				k.ConfigureLimit(2, 1, 2.9e-8, true);
				Read(k, 3);
				bool u1, l1, u2, l2;
				// Limit data follows the last reading, 3e-8: above limit 1's upper 2.5e-8, not
				// below its lower 0.5e-8, under limit 2's upper 1 and not below its lower 2.9e-8.
				k.FetchLimitData(out u1, out l1, out u2, out l2);
				Assert.Equal(new[] { true, false, false, false }, new[] { u1, l1, u2, l2 });
				Assert.Throws<ExternalException>(() => k.ConfigureLimit(3, 1, 0, true));
				k.ConfigureStatistics(K.StatsPk2pk);
				double pk;
				// Peak to peak from 1e-8 to 3e-8 is 2e-8.
				k.FetchStatistics(10, out pk);
				Assert.Equal(2e-8, pk, 1e-20);
			}
		}

		[Fact]
		public void TheVoltageSourceDrivesTheLoadWhileItIsOn()
		{
			using (KE6485 k = Open(5, 10))
			{
				double reading;
				// Each generator keeps its own level; the one that EnableSource selects drives the output.
				k.ConfigureSourceBias(K.DcVolts, 500, 400, 2.5e-3, K.StandbyOff);
				k.Read(10, out reading);
				Assert.Equal(10 / Load, reading, 1e-20);
				// Interlock on and output off read 0; enabling the bias generator then drives its
				// 400 V, 4e-7 A.
				k.ConfigureSourceInterlock(true);
				k.ControlSource(K.OutputDisabled);
				k.Read(10, out reading);
				Assert.Equal(0.0, reading);
				k.EnableSource(K.SourceBias, K.ImmediateOn);
				k.Read(10, out reading);
				Assert.Equal(400 / Load, reading, 1e-20);
				// With DC at 8 V and a ramp both configured, enabling DC reads 8e-9.
				k.ConfigureSourceDC(K.DcVolts, 10, 8, false, 2.5e-5, K.StandbyOff);
				k.ConfigureSourceRamp(K.DcVolts, 10, K.Linear, 2, 6, 3, false, 2.5e-5, K.StandbyOff);
				k.EnableSource(K.SourceDc, K.ImmediateOn);
				k.Read(10, out reading);
				Assert.Equal(8 / Load, reading, 1e-20);
				// Disable reads 0, and 40 V can't be set on the 10 V range.
				k.Disable();
				k.Read(10, out reading);
				Assert.Equal(0.0, reading);
				ExternalException e = Assert.Throws<ExternalException>(() => k.ConfigureSourceDC(K.DcVolts, 10, 40, false, 2.5e-5, K.StandbyOff));
				Assert.Equal("Invalid value for parameter or property: level 40 is beyond the 10 V range", e.Message);
			}
		}

		[Fact]
		public void TheBufferKeepsTheReadingsItWasFed()
		{
			using (KE6485 k = Open(6, 10))
			{
				// Each entry holds reading, time and source value, three entries in all; two
				// acquisitions of two feed four readings, of which three are kept.
				k.ConfigureBuffer(K.ElementReading | K.ElementTime | K.ElementSource, K.FormatReal, 3, K.TimestampDelta);
				k.EnableBuffer(true);
				k.ConfigureMultiPoint(1, 2, K.Interval, 5);
				Read(k, 2);
				Read(k, 2);
				int ts, count, n;
				k.GetBufferInfo(out ts, out count);
				Assert.Equal(3, count);
				double[] data = new double[10];
				// Nine values, three per entry: data[6] is the third entry's reading, data[4] and
				// data[7] the delta times of 5 s, data[8] the source's 10 V.
				k.FetchBufferData(K.ElementReading | K.ElementTime | K.ElementSource, 100, 10, data, out n);
				Assert.Equal(9, n);
				Assert.Equal(10 / Load, data[6], 1e-20);
				// The second acquisition goes on where the first one's sample intervals ended.
				Assert.Equal(new[] { 5.0, 5.0 }, new[] { Math.Round(data[4], 6), Math.Round(data[7], 6) });
				Assert.Equal(10, data[8]);
				k.ClearBuffer();
				k.GetBufferInfo(out ts, out count);
				Assert.Equal(0, count);
			}
		}

		[Fact]
		public void SetupsAreSavedRecalledAndChosenForPowerOn()
		{
			using (KE6485 k = Open(7, 10))
			{
				// MXB factor 3 goes into setup 1; preset brings back 1, the recall 3, and 3 isn't
				// a setup number for saving.
				k.ConfigureMathMXB(3, 0);
				k.SaveSetup(K.Setup1);
				k.RecallSetup(K.SetupPreset);
				Assert.Equal(1, k.GetDouble(KE6485Properties.MxbMFactor, ""));
				k.RecallSetup(K.Setup1);
				Assert.Equal(3, k.GetDouble(KE6485Properties.MxbMFactor, ""));
				Assert.Throws<ExternalException>(() => k.SaveSetup(3));
				k.SelectPowerOnSetup(K.Setup1);
			}
			// Opened without Open, the new session starts from power-on setup 1 and its factor 3.
			using (KE6485 k = new KE6485("GPIB2::7::INSTR", true, true))
				Assert.Equal(3, k.GetDouble(KE6485Properties.MxbMFactor, ""));
		}

		[Fact]
		public void ServiceRequestsAndTheDigitalOutput()
		{
			using (KE6485 k = Open(8, 10))
			{
				bool srq;
				// A high limit 1 of 5 nA fails on the 10 nA reading and raises the request once
				// events are enabled; disabling events clears it.
				k.ConfigureSRQEvents((uint)(K.SrqOnHighlimit1Fail | K.SrqOnErrorAvailable));
				k.EnableSRQEvents(1);
				k.ConfigureLimit(1, 5e-9, 0, true);
				k.Spoll(out srq);
				Assert.False(srq);
				Read(k, 1);
				k.Spoll(out srq);
				Assert.True(srq);
				k.EnableSRQEvents(0);
				k.Spoll(out srq);
				Assert.False(srq);
				// With only command errors counting, NOPE? raises the request.
				k.ConfigureSRQEvents((uint)K.SrqOnCommandError);
				k.EnableSRQEvents(1);
				k.Spoll(out srq);
				Assert.False(srq);
				k.WriteInstrData("NOPE?");
				k.Spoll(out srq);
				Assert.True(srq);
				// Digital output level 9 is stored; 16 is refused.
				k.ConfigureDO(9, 0.5, K.Ttl4ModeBusy, true);
				Assert.Equal(9, k.GetInt32(KE6485Properties.DigitalOutputLevel, ""));
				Assert.Throws<ExternalException>(() => k.ConfigureDO(16, 0.5, K.Ttl4ModeBusy, true));
			}
		}

		[Fact]
		public void UtilityCallsReportAndReset()
		{
			using (KE6485 k = Open(9, 10, "RecordCoercions=1"))
			{
				// 3e-9 is coerced to the 2e-8 range and recorded; no interchange warning is
				// logged.
				k.ConfigureDCISense(3e-9, 1, false, false);
				StringBuilder sb = new StringBuilder(256);
				k.GetNextCoercionRecord(256, sb);
				Assert.Equal("Attribute 1150235 was coerced from 3e-09 to 2e-08", sb.ToString());
				k.GetNextInterchangeWarning(256, sb);
				Assert.Equal("", sb.ToString());
				k.ClearInterchangeWarnings();
				k.ResetInterchangeCheck();
				// reset brings the current range back to 2e-3.
				k.reset();
				Assert.Equal(2e-3, k.GetDouble(KE6485Properties.DciRange, ""));
				k.ResetWithDefaults();
				short result;
				k.self_test(out result, sb);
				Assert.Equal(0, result);
				StringBuilder fw = new StringBuilder(256);
				k.revision_query(sb, fw);
				Assert.Equal("B01 (stand-in)", fw.ToString());
				int code;
				// NOPE? puts one error in the queue, which error_query pops as -113.
				k.WriteInstrData("NOPE?");
				Assert.Equal(1, k.GetInt32(KE6485Properties.ErrorQueueCount, ""));
				k.error_query(out code, sb);
				Assert.Equal(-113, code);
				k.InvalidateAllAttributes();
				k.ClearErrorInfo();
				// (1 - 0) / 0.1 + 1 = 11; going from 1 to 0 with a positive step is refused.
				Assert.Equal(11, KE6485.StepCount(0, 1, 0.1));
				Assert.Throws<ExternalException>(() => KE6485.StepCount(1, 0, 0.1));
			}
		}

		[Fact]
		public void RawIoAnswersQueriesAndFreshReadings()
		{
			using (KE6485 k = Open(10, 30))
			{
				// The integration time set by raw text reads back; READ? at 30 V gives 3e-08 and
				// leaves no error.
				k.WriteInstrData("SENS:CURR:NPLC 2");
				Assert.Equal("2", Query(k, "SENS:CURR:NPLC?"));
				Assert.Equal("3e-08", Query(k, "READ?"));
				Assert.Equal("0,\"No error\"", Query(k, "SYST:ERR?"));
			}
		}

		[Fact]
		public void AttributesOfEveryTypeAndTheirErrors()
		{
			using (KE6485 k = Open(11, 10))
			{
				// One attribute of each type is set and read back; the 600-character string goes
				// past the 256 buffers used elsewhere.
				k.SetInt32(KE6485Properties.MedianFilterRank, "", 3);
				Assert.Equal(3, k.GetInt32(KE6485Properties.MedianFilterRank, ""));
				k.SetDouble(KE6485Properties.PercentReference, "", 4.5);
				Assert.Equal(4.5, k.GetDouble(KE6485Properties.PercentReference, ""));
				k.SetBoolean(KE6485Properties.ZerocheckEnabled, "", true);
				Assert.True(k.GetBoolean(KE6485Properties.ZerocheckEnabled, ""));
				string text = new string('m', 600);
				k.SetString(KE6485Properties.DisplayMessage, "", text);
				Assert.Equal(text, k.GetString(KE6485Properties.DisplayMessage, ""));
				k.SetSession(KE6485Properties.IoSession, "", new IntPtr(5));
				Assert.Equal(new IntPtr(5), k.GetSession(KE6485Properties.IoSession, ""));
				// An unknown id and a type mismatch fail, and rank 9 is refused until RangeCheck
				// is turned off.
				Assert.Throws<ExternalException>(() => k.GetInt32((KE6485Properties)1150999, ""));
				Assert.Throws<ExternalException>(() => k.GetBoolean(KE6485Properties.MedianFilterRank, ""));
				Assert.Throws<ExternalException>(() => k.SetInt32(KE6485Properties.MedianFilterRank, "", 9));
				k.SetBoolean(KE6485Properties.RangeCheck, "", false);
				k.SetInt32(KE6485Properties.MedianFilterRank, "", 9);
				Assert.Equal(9, k.GetInt32(KE6485Properties.MedianFilterRank, ""));
			}
		}

		[Fact]
		public void ARefusedCallChangesNothingAndRecordsNothing()
		{
			using (KE6485 k = Open(12, 10, "RecordCoercions=1"))
			{
				// A compliance of 1 is refused, and no coercion is recorded for it.
				ExternalException e = Assert.Throws<ExternalException>(() => k.ConfigureSourceBias(K.DcVolts, 30, 40, 1, K.StandbyOff));
				// A value that no attribute id names is named by its parameter.
				Assert.Equal("Invalid value for parameter or property: 1 for Compliance_Limit, accepted 2.5e-05 to 0.025", e.Message);
				StringBuilder sb = new StringBuilder(256);
				k.GetNextCoercionRecord(256, sb);
				Assert.Equal("", sb.ToString());
				// A valid ramp from 2 V, then one with 0 points, refused: the DC source still
				// drives 10 V, and enabling the ramp starts at 2 V from the first call.
				k.ConfigureSourceRamp(K.DcVolts, 50, K.Linear, 2, 6, 3, false, 2.5e-5, K.StandbyOff);
				Assert.Throws<ExternalException>(() => k.ConfigureSourceRamp(K.DcVolts, 50, K.Linear, 20, 30, 0, false, 2.5e-5, K.StandbyOff));
				double reading;
				k.Read(10, out reading);
				Assert.Equal(10 / Load, reading, 1e-20);
				k.EnableSource(K.SourceRamp, K.ImmediateOn);
				k.Read(10, out reading);
				Assert.Equal(2 / Load, reading, 1e-20);
			}
		}

		// Compares readings to a tolerance.
		class Close : System.Collections.Generic.IEqualityComparer<double>
		{
			readonly double tolerance;
			public Close(double tolerance) { this.tolerance = tolerance; }
			/// <summary>
			/// True when the two values differ by no more than the tolerance.
			/// </summary>
			public bool Equals(double a, double b) { return Math.Abs(a - b) <= tolerance; }
			/// <summary>
			/// A constant hash keeps hashing from splitting values that are close but not equal,
			/// leaving the decision to Equals.
			/// </summary>
			public int GetHashCode(double x) { return 0; }
		}
	}
}
