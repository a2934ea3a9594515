/*
 * Runs the current-source driver class end to end against instruments opened by resource name,
 * most tests driving current into a fixed 1000 ohm load and checking readings that follow from
 * Ohm's law, compliance limits, list and waveform timing, and the configured math. Sessions share
 * state only through the resource name: what one session leaves on an address, the next session on
 * it finds, which the open and power-on setup tests rely on. Most tests go through Open and Read.
 * Driver failures surface as ExternalException carrying the driver's status code and text, and the
 * tests compare both.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Dalsatec.IVI.NET;
using Xunit;
using K = Dalsatec.IVI.NET.KE622XConstants;

namespace Dalsatec.Tests
{
	public class KE622XTests
	{
		/// <summary>
		/// Writes the query, reads back up to 256 characters and drops the trailing newline the
		/// reply ends with, so answers compare as bare text.
		/// </summary>
		static string Query(KE622X k, string q)
		{
			k.WriteInstrData(q);
			StringBuilder sb = new StringBuilder(256);
			int n;
			k.ReadInstrData(256, sb, out n);
			return sb.ToString().TrimEnd('\n');
		}

		// The simulated load across the current source's output, in ohms.
		const double Load = 1000;

		/// <summary>
		/// The numeric address is what separates one test's instrument state from another's, since
		/// state outlives a session.
		/// </summary>
		static KE622X Open(int address, string options = "")
		{
			return new KE622X("GPIB0::" + address + "::INSTR", true, true, options);
		}

		/// <summary>
		/// Asks for count points with a 1000 timeout and fails the test at once if fewer came back,
		/// so callers can index the array without checking.
		/// </summary>
		static double[] Read(KE622X k, int count)
		{
			double[] r = new double[count];
			int n;
			k.ReadMultiPoint(1000, count, r, out n);
			Assert.Equal(count, n);
			return r;
		}

		[Fact]
		public void OpensEveryWayAndReconnectFindsTheInstrumentAsLeft()
		{
			const string name = "GPIB0::12::INSTR";
			using (KE622X k = new KE622X(name, true, true))
			{
				// The identity check comes first, then a 1 mA level is left on the instrument for
				// the sessions that follow.
				Assert.StartsWith("SIMULATED INSTRUMENTS,MODEL 6221,", Query(k, "*IDN?"));
				k.WriteInstrData("SOUR:CURR 0.001");
			}
			// A new session on the same name, with the shorter constructor, still reads 0.001: the
			// level outlived the disposed session.
			using (KE622X k = new KE622X(name, true))
				Assert.Equal("0.001", Query(k, "SOUR:CURR?"));
			// A lower-case, shortened name plus an option string reaches the same instrument; the
			// option turns range checking off for this session only, and the level is unchanged.
			using (KE622X k = new KE622X("gpib0::12", true, false, "RangeCheck=false, Simulate=true"))
			{
				Assert.False(k.GetBoolean(KE622XProperties.RangeCheck, ""));
				Assert.Equal("0.001", Query(k, "SOUR:CURR?"));
			}
			// With the second argument false the same query isn't accepted and leaves -113 in the
			// error queue, read back with SYST:ERR?.
			using (KE622X k = new KE622X(name, false))
			{
				k.WriteInstrData("SOUR:CURR?");
				Assert.Equal("-113,\"Undefined header\"", Query(k, "SYST:ERR?"));
			}
		}

		[Theory]
		[InlineData("GPIB0::99::INSTR")]
		[InlineData("COM1")]
		[InlineData("USB0::0x05E6::INSTR")]
		public void ABadResourceNameThrowsTheDriversTextAndCode(string name)
		{
			// Each name fails at construction; the exception carries the driver's status as
			// ErrorCode and a message ending with the name given.
			ExternalException e = Assert.Throws<ExternalException>(() => new KE622X(name, true, true));
			Assert.Equal(unchecked((int)0xBFFF0011), e.ErrorCode);
			Assert.Equal("Insufficient location information or resource not present in the system: " + name, e.Message);
		}

		[Fact]
		public void AnUnknownOptionOrACallAfterDisposeThrows()
		{
			// The message names only the unknown option, Speed, so Cache=true is accepted.
			ExternalException e = Assert.Throws<ExternalException>(() => new KE622X("GPIB0::13", true, true, "Cache=true, Speed=1"));
			Assert.Equal("Unknown option name in the option string: Speed", e.Message);
			KE622X k = new KE622X("GPIB0::13", true, true, "");
			// After Dispose the session is gone, so the next call fails with the invalid-session
			// code instead of reaching the instrument.
			k.Dispose();
			e = Assert.Throws<ExternalException>(() => k.WriteInstrData("*RST"));
			Assert.Equal(unchecked((int)0xBFFF000E), e.ErrorCode);
			Assert.StartsWith("Invalid session handle", e.Message);
			// Checks that a half-built object whose native driver can't be loaded is finalized
			// without ending the process.
			KE6485Tests.ConstructWithoutDriver("Dalsatec.IVI.NET.KE622X", "GPIB0::14::INSTR", true, true);
		}
	

		[Fact]
		public void TheConfiguredCurrentDrivesTheLoadUpToTheCompliance()
		{
			using (KE622X k = Open(1))
			{
				// Range 2 mA, level 1.5 mA, compliance 10 V; until EnableSource turns the DC
				// source on, the reading is 0.
				k.ConfigureSourceDC(K.DcCurrent, 2e-3, 1.5e-3, false, 10, K.StandbyOff);
				Assert.Equal(1.5e-3, k.GetDouble(KE622XProperties.SourceCurrentLevelImmediate, ""));
				Assert.Equal(0.0, Read(k, 1)[0]);
				k.EnableSource(K.SourceDc, K.ImmediateOn);
				// 1.5 mA into 1000 ohm is 1.5 V, well under the 10 V compliance.
				Assert.Equal(1.5e-3 * Load, Read(k, 1)[0], 9);
				// A 15 mA bias would drive 15 V, so the output is held at the 12 V compliance and
				// the compliance state turns true.
				k.ConfigureSourceBias(K.DcCurrent, 20e-3, 15e-3, 12, K.StandbyOff);
				Assert.Equal(12.0, Read(k, 1)[0], 9);
				Assert.True(k.GetBoolean(KE622XProperties.SourceComplianceState, ""));
				k.ConfigureSourceCustom(K.DcCurrent, 2e-3, 2, new double[] { 1e-3, -2e-3 }, false, 10, K.StandbyOff);
				k.ConfigureSourceStepWidths(K.SourceCustom, 2, new double[] { 0.01, 0.02 });
				k.EnableSource(K.SourceCustom, K.SourceNoAction);
				k.ConfigureMultiPoint(1, 3, K.Immediate, 0.01);
				// Two list points of 1 mA and -2 mA: three readings walk the two points and wrap
				// to the first, 1 V, -2 V, 1 V.
				Assert.Equal(new double[] { 1, -2, 1 }, Read(k, 3));
				// With per-point compliances of 10 V and 1.5 V, the 2 mA point would give 2 V but
				// stops at 1.5 V; the third reading wraps back to 1 V.
				k.ConfigureSourceCustomEx(K.DcCurrent, 2e-3, 2, new double[] { 1e-3, 2e-3 }, 2, new double[] { 10, 1.5 }, false, K.StandbyOff);
				Assert.Equal(new double[] { 1, 1.5, 1 }, Read(k, 3));
				// The point's own compliance decides the compliance state.
				k.ConfigureSourceCustomEx(K.DcCurrent, 20e-3, 1, new[] { 4e-3 }, 1, new double[] { 3 }, false, K.StandbyOff);
				Assert.Equal(3.0, Read(k, 1)[0]);
				Assert.True(k.GetBoolean(KE622XProperties.SourceComplianceState, ""));
				// A step pulse with phase levels 1 mA and 0 and linear deltas 1 mA and 0: the
				// third reading is phase 0 again, raised by its delta, 1 + 1 = 2 V.
				k.ConfigureSourcePulseGenerator(K.DcCurrent, 2e-3, K.PulseGeneratorShapeStep, 1e-3, 0, 1e-3, 0, K.PulseGeneratorIncrementLinear, 10, K.StandbyOff);
				k.EnableSource(K.SourcePulsegen, K.ImmediateOn);
				Assert.Equal(new double[] { 1, 0, 2 }, Read(k, 3));
				// Log steps multiply each phase's level by its factor.
				k.ConfigureSourcePulseGenerator(K.DcCurrent, 20e-3, K.PulseGeneratorShapeStep, 1e-3, 2e-3, 3, 0.5, K.PulseGeneratorIncrementLog, 10, K.StandbyOff);
				// Levels 1 mA and 2 mA with factors 3 and 0.5: the third reading is phase 0
				// multiplied by 3, 3 mA, so 3 V.
				Assert.Equal(new double[] { 1, 2, 3 }, Read(k, 3));
				// A factor of 0 is refused; the message names both phase factors.
				ExternalException e = Assert.Throws<ExternalException>(() => k.ConfigureSourcePulseGenerator(K.DcCurrent, 20e-3, K.PulseGeneratorShapeStep, 1e-3, 2e-3, 0, 0.5, K.PulseGeneratorIncrementLog, 10, K.StandbyOff));
				Assert.Equal("Invalid value for parameter or property: Delta_Phase_0 0 and Delta_Phase_1 0.5, accepted factors above 0", e.Message);
				k.ConfigureSourceFilter(K.FilterTypeLowpass, true);
				k.ConfigureSourceInterlock(true);
				k.ConfigureSourceTrigger(K.Tlink2, 0.5);
				Assert.Equal(K.Tlink2, k.GetInt32(KE622XProperties.TrigSource, ""));
				// Disabling the output reads 0, and so does Disable after the output is enabled
				// again.
				k.ControlSource(K.OutputDisabled);
				Assert.Equal(0.0, Read(k, 1)[0]);
				k.ControlSource(K.OutputEnabled);
				k.Disable();
				Assert.Equal(0.0, Read(k, 1)[0]);
			}
		}

		[Fact]
		public void SweepsStepLinearlyLogarithmicallyOrByTheList()
		{
			using (KE622X k = Open(2))
			{
				// Linear ramp 1 mA to 2 mA in 3 points steps (2 - 1) / 2 = 0.5 mA, read as 1, 1.5
				// and 2 V.
				k.ConfigureRampSweep(2e-3, K.Linear, 1e-3, 2e-3, 3, 10, 0.01, 1);
				k.EnableSource(K.SourceRamp, K.ImmediateOn);
				k.ConfigureMultiPoint(1, 3, K.Immediate, 0.01);
				Assert.Equal(new double[] { 1, 1.5, 2 }, Read(k, 3));
				// Log ramp 0.1 mA to 10 mA in 3 points multiplies by 10 at each step: 0.1, 1 and
				// 10 V, under the 100 V compliance.
				k.ConfigureRampSweep(0.1, K.Log, 1e-4, 1e-2, 3, 100, 0.01, 1);
				double[] r = Read(k, 3);
				Assert.Equal(0.1, r[0], 9);
				Assert.Equal(1, r[1], 9);
				Assert.Equal(10, r[2], 9);
				// The same log ramp starting at a negative level is refused.
				Assert.Throws<ExternalException>(() => k.ConfigureRampSweep(0.1, K.Log, -1e-4, 1e-2, 3, 100, 0.01, 1));
				// List of 1 mA and 3 mA with compliances 10 V and 2 V: 1 V, then 3 V held at 2 V,
				// then the list wraps back to 1 V.
				k.ConfigureCustomSweep(2e-3, 2, new double[] { 1e-3, 3e-3 }, new double[] { 10, 2 }, new double[] { 0.01, 0.01 }, 1);
				k.EnableSource(K.SourceCustom, K.SourceNoAction);
				Assert.Equal(new double[] { 1, 2, 1 }, Read(k, 3));
			}
			// The counts match (stop - start) / step + 1: (1 - 0) / 0.25 + 1 = 5 and (-2 - 2) / -2
			// + 1 = 3; a step pointing away from stop, or a zero step, is refused.
			Assert.Equal(5, KE622X.StepCount(0, 1, 0.25));
			Assert.Equal(3, KE622X.StepCount(2, -2, -2));
			ExternalException e = Assert.Throws<ExternalException>(() => KE622X.StepCount(0, 1, -0.1));
			Assert.Equal("Invalid value for parameter or property: step -0.1 can't go from 0 to 1", e.Message);
			Assert.Throws<ExternalException>(() => KE622X.StepCount(0, 1, 0));
		}

		[Fact]
		public void WaveformsAreSampledAtTheSampleInterval()
		{
			using (KE622X k = Open(3))
			{
				// A 1 mA square wave at 10 Hz with 50 % duty has a 0.1 s period; samples every
				// 0.025 s land twice on the high half and twice on the low, 1, 1, -1, -1 V.
				k.ConfigureSourceStdWaveform(K.WfmSquare, 1e-3, 10, 0, 50, 2e-3, 10, K.Infinite, 0, 1);
				k.EnableSource(K.SourceStdWfm, K.ImmediateOn);
				k.ConfigureMultiPoint(1, 4, K.Immediate, 0.025);
				Assert.Equal(new double[] { 1, 1, -1, -1 }, Read(k, 4));
				// Arb points 0.5 and -1 scaled by 2 mA at 1 Hz, sampled every 0.5 s: 0.5 × 2 mA ×
				// 1000 = 1 V, then -2 V.
				k.ConfigureSourceArbWaveform(2, new double[] { 0.5, -1 }, 2e-3, 1, 0, 2e-3, 10, K.Infinite, 0, 1);
				k.EnableSource(K.SourceArbWfm, K.ImmediateOn);
				k.ConfigureMultiPoint(1, 2, K.Immediate, 0.5);
				Assert.Equal(new double[] { 1, -2 }, Read(k, 2));
				// ARB2 gets a copy of the arb just loaded and plays it with 1 mA amplitude and 1
				// mA offset from 90 degrees: a quarter period in gives 0.5 + 1 = 1.5 mA, half a
				// period later -1 + 1 = 0.
				k.SaveArbWaveform(K.WfmArb0, K.WfmArb2);
				k.ConfigureSourceStdWaveform(K.WfmArb2, 1e-3, 1, 1e-3, 50, 2e-3, 10, K.Infinite, 90, 2);
				k.ConfigurePhaseMark("", 2, 90, true);
				Assert.Equal(new double[] { 1.5, 0 }, Read(k, 2));
				Assert.Throws<ExternalException>(() => k.SaveArbWaveform(K.WfmArb3, K.WfmArb4));
			}
		}

		[Fact]
		public void DeltaModesComputeFromTheirCurrentsAndTheLoad()
		{
			using (KE622X k = Open(4))
			{
				// Delta alternates +1 mA and -1 mA through 1000 ohm, and each of the five readings
				// is 1 V.
				k.ConfigureDeltaMode(1e-3, -1e-3, 10, 0.002, 5, K.AutoRangeOn, 1);
				Assert.Equal(new double[] { 1, 1, 1, 1, 1 }, Read(k, 5));
				// From 0 to 2 mA in 1 mA steps gives three points, 0, 1 and 2 mA, and each reading
				// is the load's conductance, 1/1000.
				k.ConfigureDiffConductance(0, 2e-3, 1e-3, 1e-4, 10, 0.002, K.AutoRangeOn, 1);
				Assert.Equal(3, k.GetInt32(KE622XProperties.DcondCount, ""));
				foreach (double g in Read(k, 3))
					Assert.Equal(1 / Load, g, 12);
				// Pulses of 2 mA against a low of 0 read 2 V.
				k.ConfigurePulsedDelta(2e-3, 0, 10, 110e-6, 4, 5, K.SweepRangeBest, 16e-6, 3, K.AutoRangeOn);
				Assert.Equal(new double[] { 2, 2, 2, 2 }, Read(k, 4));
				// The pulse interval is kept in whole line cycles: 0.11 s at 60 Hz is 6.6, so 7.
				k.SetBoolean(KE622XProperties.RecordCoercions, "", true);
				// A pulsed ramp from 1 to 3 mA in 3 points reads 1, 2 and 3 V.
				k.ConfigurePulsedRampDelta(1e-3, 3e-3, 3, 0, K.Linear, 10, 110e-6, 0.11, K.SweepRangeBest, 16e-6, 2, K.AutoRangeOn);
				Assert.Equal(new double[] { 1, 2, 3 }, Read(k, 3));
				Assert.Equal(7, k.GetInt32(KE622XProperties.PdeltaInterval, ""));
				StringBuilder sb = new StringBuilder(256);
				k.GetNextCoercionRecord(256, sb);
				Assert.Equal("Attribute 1152921 was coerced from 6.6 to 7", sb.ToString());
			}
		}
	
		[Fact]
		public void MeasurementSetUpShapesTheReadings()
		{
			using (KE622X k = Open(5))
			{
				// 1 mA into 1000 ohm makes the raw reading 1 V, so the math results below trace
				// easily.
				k.ConfigureSourceDC(K.DcCurrent, 2e-3, 1e-3, false, 10, K.StandbyOff);
				k.EnableSource(K.SourceDc, K.ImmediateOn);
				k.ConfigureMeasurement(K.DcVolts, 10, 1e-6);
				k.ConfigureMath(K.MathMxb, true);
				k.ConfigureMathMXB(2, 0.5);
				// MXB is m × x + b: 2 × 1 + 0.5 = 2.5.
				Assert.Equal(2 * 1e-3 * Load + 0.5, Read(k, 1)[0], 9);
				k.ConfigureMath(K.MathReciprocal, true);
				// The reciprocal of the 1 V reading is 1.
				Assert.Equal(1 / (1e-3 * Load), Read(k, 1)[0], 9);
				k.ConfigureMath(K.MathMxb, false);
				// The power reading is I²R: (1 mA)² × 1000 = 1 mW.
				k.ConfigureMeasurement(K.Power, K.AutoRangeOn, 1e-6);
				Assert.Equal(1e-3 * 1e-3 * Load, Read(k, 1)[0], 12);
				k.ConfigureMeasurement(K.DcVolts, 0.1, 1e-6);
				// 1 V on the 0.1 V range overflows and reads 9.9e37.
				Assert.Equal(9.9e37, Read(k, 1)[0]);
				// AutoRangeOnce takes the range of the present 1 V and holds it, AutoRangeOff holds the present range.
				k.ConfigureMeasurement(K.DcVolts, K.AutoRangeOnce, 1e-6);
				k.ConfigureSourceDC(K.DcCurrent, 2e-3, 1.5e-3, false, 10, K.StandbyOff);
				k.ConfigureMeasurement(K.DcVolts, K.AutoRangeOff, 1e-6);
				Assert.Equal(1, k.GetDouble(KE622XProperties.Range, ""));
				// 1.5 V on the held 1 V range overflows.
				Assert.Equal(9.9e37, Read(k, 1)[0]);
				k.ConfigureMeasurement(K.DcVolts, K.AutoRangeOn, 1e-6);
				k.ConfigureMeasurement(K.DcVolts, K.AutoRangeOff, 1e-6);
				// With auto-ranging on, the 1.5 V reading takes the 10 V range, which AutoRangeOff
				// then holds.
				Assert.Equal(10, k.GetDouble(KE622XProperties.Range, ""));
				k.ConfigureMeasurement(K.DcVolts, K.AutoRangeOn, 1e-6);
				k.ConfigureRampSweep(2e-3, K.Linear, 1e-3, 2e-3, 3, 10, 0.01, 1);
				k.EnableSource(K.SourceRamp, K.ImmediateOn);
				k.ConfigureMultiPoint(1, 3, K.Immediate, 0.01);
				// A moving filter of count 2 averages each reading with the one before it: 1, (1 +
				// 1.5) / 2 = 1.25, (1.5 + 2) / 2 = 1.75.
				k.ConfigureFilter(K.FilterMoving, 2, 0, true);
				Assert.Equal(new double[] { 1, 1.25, 1.75 }, Read(k, 3));
				k.ConfigureFilter(K.FilterMoving, 2, 0, false);
				k.ConfigureTrigger(K.Immediate, 0.1);
				k.ConfigureMeasurementTrigger(K.External, 0.2);
				// The measurement trigger call sets the trigger source that is read back here.
				Assert.Equal(K.External, k.GetInt32(KE622XProperties.TriggerSource, ""));
				k.ConfigureArmLayer(2, K.Timer, 0.5, K.BypassNever, 1, 2, K.EventNone);
				k.ConfigureTriggerLayer(3, K.Tlink, 0.01, K.BypassOnce, 3, 4, K.EventNone);
				Assert.Equal(3, k.GetInt32(KE622XProperties.TrigCount, ""));
				k.ConfigureMeasCompleteDest(K.None);
				k.ConfigureMeasCompleteDest(K.Tlink6);
				Assert.Equal(K.Tlink6, k.GetInt32(KE622XProperties.MeasCompleteDest, ""));
				k.ConfigurePowerLineFrequency(50);
				k.ConfigureApertureTimeInfo(2, K.PowerLineCycles);
				double aperture;
				int unit;
				k.GetApertureTimeInfo(out aperture, out unit);
				Assert.Equal(2, aperture);
				Assert.Equal(K.PowerLineCycles, unit);
				k.ConfigureDO(7, 0.001, K.Ttl4ModeEot, true);
				Assert.Equal(7, k.GetInt32(KE622XProperties.DigitalOutputLevelDefault, ""));
				// 55 Hz isn't an accepted line frequency.
				Assert.Throws<ExternalException>(() => k.ConfigurePowerLineFrequency(55));
			}
		}

		[Fact]
		public void ReadingsNeedAnInitiateAndATriggerThatCame()
		{
			using (KE622X k = Open(6))
			{
				k.ConfigureSourceRamp(K.DcCurrent, 2e-3, K.Linear, 1e-3, 2e-3, 3, false, 10, K.StandbyOff);
				k.EnableSource(K.SourceRamp, K.ImmediateOn);
				// Three triggers of one sample each on the 1 mA to 2 mA ramp.
				k.ConfigureMultiPoint(3, 1, K.Immediate, 0.01);
				double[] r = new double[3];
				int n;
				// Fetch only returns readings of an initiated acquisition; without Initiate it
				// fails with the message below.
				ExternalException e = Assert.Throws<ExternalException>(() => k.FetchMultiPoint(10, 3, r, out n));
				Assert.Equal("No measurement has been initiated: fetch without Initiate, or after Abort", e.Message);
				k.Initiate();
				k.FetchMultiPoint(10, 3, r, out n);
				Assert.Equal(new double[] { 1, 1.5, 2 }, r);
				StringBuilder sb = new StringBuilder(8);
				// A size of 7 can't hold all of 1,1.5,2, so only whole readings come back, two of
				// them, and n counts them.
				k.FetchMultiPointChar(10, 7, sb, out n);
				Assert.Equal("1,1.5", sb.ToString());
				Assert.Equal(2, n);
				sb = new StringBuilder(32);
				k.ReadMultiPointChar(10, 32, sb, out n);
				Assert.Equal("1,1.5,2", sb.ToString());
				// Abort ends the acquisition, so a fetch afterwards fails again.
				k.Abort();
				Assert.Throws<ExternalException>(() => k.FetchMultiPointChar(10, 32, sb, out n));
				// With a software trigger source, Initiate alone yields nothing and the fetch
				// fails with the code checked; after SendSoftwareTrigger all three readings
				// arrive.
				k.ConfigureTrigger(K.SoftwareTrig, 0);
				k.Initiate();
				e = Assert.Throws<ExternalException>(() => k.FetchMultiPoint(20, 3, r, out n));
				Assert.Equal(unchecked((int)0xBFFA2003), e.ErrorCode);
				k.SendSoftwareTrigger();
				k.FetchMultiPoint(20, 3, r, out n);
				Assert.Equal(3, n);
				// A second software trigger without a new Initiate is refused.
				Assert.Throws<ExternalException>(() => k.SendSoftwareTrigger());
				bool over;
				// On the fixed 1 V range, 1.5 is over and 0.5 isn't; with auto-range on, the
				// 9.9e37 overflow value counts as over.
				k.ConfigureMeasurement(K.DcVolts, 1, 1e-6);
				k.IsOverRange(1.5, out over);
				Assert.True(over);
				k.IsOverRange(0.5, out over);
				Assert.False(over);
				k.ConfigureMeasurement(K.DcVolts, K.AutoRangeOn, 1e-6);
				k.IsOverRange(9.9e37, out over);
				Assert.True(over);
			}
		}

		[Fact]
		public void StatisticsAndTheComplianceTestFollowTheReadings()
		{
			using (KE622X k = Open(7))
			{
				// Ramp 1, 2, 3 mA reads 1, 2, 3 V: mean 2, min 1, max 3, sample standard deviation
				// sqrt((1 + 0 + 1) / 2) = 1, peak to peak 2.
				k.ConfigureSourceRamp(K.DcCurrent, 2e-3, K.Linear, 1e-3, 3e-3, 3, false, 10, K.StandbyOff);
				k.EnableSource(K.SourceRamp, K.ImmediateOn);
				k.ConfigureMultiPoint(1, 3, K.Immediate, 0.01);
				Read(k, 3);
				int[] functions = { K.StatsMean, K.StatsMin, K.StatsMax, K.StatsSdev, K.StatsPk2pk };
				double[] expected = { 2, 1, 3, 1, 2 };
				for (int i = 0; i < functions.Length; i++)
				{
					double x;
					// Each function is chosen before its fetch, so the one acquisition feeds all
					// five results.
					k.ConfigureStatistics(functions[i]);
					k.FetchStatistics(100, out x);
					Assert.Equal(expected[i], x, 9);
				}
				// With 10 V compliance no point reaches it and the test passes; at 2.5 V the 3 mA
				// point is held and the test fails.
				k.ConfigureComplianceTest(K.In, true);
				k.ConfigureComplianceTestOutput(5);
				int status;
				k.FetchTestStatus(1, out status);
				Assert.Equal(K.TestPassed, status);
				k.ConfigureSourceRamp(K.DcCurrent, 2e-3, K.Linear, 1e-3, 3e-3, 3, false, 2.5, K.StandbyOff);
				Read(k, 3);
				k.FetchTestStatus(1, out status);
				Assert.Equal(K.TestFailed, status);
				Assert.Throws<ExternalException>(() => k.FetchTestStatus(2, out status));
			}
		}

		[Fact]
		public void TheBufferKeepsTheReadingsItWasFed()
		{
			using (KE622X k = Open(8))
			{
				k.ConfigureSourceRamp(K.DcCurrent, 2e-3, K.Linear, 1e-3, 3e-3, 3, false, 10, K.StandbyOff);
				k.EnableSource(K.SourceRamp, K.ImmediateOn);
				// Interval triggering at 0.5 s, with a 4-entry buffer of reading and delta
				// time-stamp pairs.
				k.ConfigureMultiPoint(1, 3, K.Interval, 0.5);
				k.ConfigureBuffer(K.ElementReading | K.ElementTime, K.FormatDouble, 4, K.TimestampDelta);
				// This read comes before EnableBuffer and isn't stored.
				Read(k, 3);
				k.EnableBuffer(true);
				// Six readings, 1, 2, 3, 1, 2, 3, are fed, but the buffer holds four, the first
				// four: 1, 2, 3, 1.
				Read(k, 3);
				Read(k, 3);
				int ts, count, n;
				k.GetBufferInfo(out ts, out count);
				Assert.Equal(K.TimestampDelta, ts);
				Assert.Equal(4, count);
				double[] data = new double[6];
				// From index 1, three entries of reading and time give 2, 3, 1, each 0.5 s after
				// the one before: six values.
				k.FetchBufferData(K.ElementReading | K.ElementTime, 1, 3, 6, data, out n);
				Assert.Equal(6, n);
				// The next acquisition goes on where the last one's sample intervals ended.
				Assert.Equal(new double[] { 2, 0.5, 3, 0.5, 1, 0.5 }, Array.ConvertAll(data, x => Math.Round(x, 6)));
				k.ClearBuffer();
				k.GetBufferInfo(out ts, out count);
				Assert.Equal(0, count);
				// After ClearBuffer there is nothing to fetch, so the fetch fails.
				Assert.Throws<ExternalException>(() => k.FetchBufferData(K.ElementReading, 0, 1, 6, data, out n));
			}
		}

		[Fact]
		public void SetupsAreSavedRecalledAndChosenForPowerOn()
		{
			using (KE622X k = Open(9))
			{
				// Range 10 goes into setup 2; reset brings back auto-range and the recall restores
				// 10.
				k.ConfigureMeasurement(K.DcVolts, 10, 1e-6);
				k.SaveSetup(K.Setup2);
				k.reset();
				Assert.Equal(K.AutoRangeOn, k.GetDouble(KE622XProperties.Range, ""));
				k.RecallSetup(K.Setup2);
				Assert.Equal(10, k.GetDouble(KE622XProperties.Range, ""));
				// Recalling setup 3, not saved here, and saving to 5 are both refused.
				Assert.Throws<ExternalException>(() => k.RecallSetup(K.Setup3));
				Assert.Throws<ExternalException>(() => k.SaveSetup(5));
				// Setup 2 becomes the power-on setup; recalling the reset setup brings auto-range
				// back for this session only.
				k.SelectPowerOnSetup(K.Setup2);
				k.RecallSetup(K.SetupReset);
				Assert.Equal(K.AutoRangeOn, k.GetDouble(KE622XProperties.Range, ""));
			}
			// A new session on the same address starts from setup 2, with range 10, and reports
			// setup 2 as the power-on choice.
			using (KE622X k = Open(9))
			{
				Assert.Equal(10, k.GetDouble(KE622XProperties.Range, ""));
				Assert.Equal(K.Setup2, k.GetInt32(KE622XProperties.PowerOnSetup, ""));
			}
		}

		[Fact]
		public void ServiceRequestsFollowTheConfiguredEvents()
		{
			using (KE622X k = Open(10))
			{
				bool srq;
				// The events are configured but not enabled, so there is no service request, even
				// with a reading waiting.
				k.ConfigureSRQEvents(K.SrqOnReadingAvailable | K.SrqOnMessageAvailable);
				k.Spoll(out srq);
				Assert.False(srq);
				Read(k, 1);
				k.Spoll(out srq);
				Assert.False(srq);
				// Enabling lets the pending reading-available event raise the request.
				k.EnableSRQEvents(true);
				k.Spoll(out srq);
				Assert.True(srq);
				// Abort clears it; the unread reply to *IDN? then raises it through
				// message-available, also set in the status byte.
				k.Abort();
				k.Spoll(out srq);
				Assert.False(srq);
				k.WriteInstrData("*IDN?");
				k.Spoll(out srq);
				Assert.True(srq);
				Assert.Equal(K.MessageAvailable, k.GetInt32(KE622XProperties.StatusByteRegister, "") & K.MessageAvailable);
				// Only command errors count now, so the undefined BOGUS? raises the request.
				k.ConfigureSRQEvents(K.SrqOnCommandError);
				k.Spoll(out srq);
				Assert.False(srq);
				k.WriteInstrData("BOGUS?");
				k.Spoll(out srq);
				Assert.True(srq);
				// 1 V on the 0.1 V range overflows the reading and raises the overflow request.
				k.ConfigureSRQEvents(K.SrqOnReadingOverflow);
				k.ConfigureSourceDC(K.DcCurrent, 2e-3, 1e-3, false, 10, K.StandbyOff);
				k.EnableSource(K.SourceDc, K.ImmediateOn);
				k.ConfigureMeasurement(K.DcVolts, 0.1, 1e-6);
				Read(k, 1);
				k.Spoll(out srq);
				Assert.True(srq);
				k.ConfigureSRQEvents(K.SrqOnSweepAborted);
				k.Spoll(out srq);
				Assert.False(srq);
				// Setting SweepAbort raises the sweep-aborted request.
				k.SetBoolean(KE622XProperties.SweepAbort, "", true);
				k.Spoll(out srq);
				Assert.True(srq);
			}
		}

		[Fact]
		public void UtilityCallsReportAndReset()
		{
			using (KE622X k = Open(11, "RecordCoercions=true,InterchangeCheck=true"))
			{
				// 0.5 isn't a range, so it is coerced to 1 and recorded; once drained, the queue
				// returns an empty string.
				k.ConfigureMeasurement(K.DcVolts, 0.5, 1e-6);
				StringBuilder sb = new StringBuilder(256);
				k.GetNextCoercionRecord(256, sb);
				Assert.Equal("Attribute 1250002 was coerced from 0.5 to 1", sb.ToString());
				k.GetNextCoercionRecord(256, sb);
				Assert.Equal("", sb.ToString());
				// The first set of FilterCount logs one warning that the attribute is instrument
				// specific; setting it again adds none.
				k.SetInt32(KE622XProperties.FilterCount, "", 4);
				k.GetNextInterchangeWarning(256, sb);
				Assert.Equal("Attribute 1150265 is specific to this instrument", sb.ToString());
				k.SetInt32(KE622XProperties.FilterCount, "", 5);
				k.GetNextInterchangeWarning(256, sb);
				Assert.Equal("", sb.ToString());
				// ClearInterchangeWarnings empties the queue, so whatever the set after
				// ResetInterchangeCheck logged is gone.
				k.ResetInterchangeCheck();
				k.SetInt32(KE622XProperties.FilterCount, "", 6);
				k.ClearInterchangeWarnings();
				k.GetNextInterchangeWarning(256, sb);
				Assert.Equal("", sb.ToString());
				// ResetWithDefaults and reset each put FilterCount back to 10.
				k.ResetWithDefaults();
				Assert.Equal(10, k.GetInt32(KE622XProperties.FilterCount, ""));
				k.SetInt32(KE622XProperties.FilterCount, "", 6);
				k.reset();
				Assert.Equal(10, k.GetInt32(KE622XProperties.FilterCount, ""));
				short result;
				k.self_test(out result, sb);
				Assert.Equal(0, result);
				StringBuilder fw = new StringBuilder(256);
				k.revision_query(sb, fw);
				Assert.Equal("A01 (stand-in)", fw.ToString());
				int code;
				// error_query pops the -113 that BOGUS? left, then reports 0 once the queue is
				// empty.
				k.WriteInstrData("BOGUS?");
				k.error_query(out code, sb);
				Assert.Equal(-113, code);
				Assert.Equal("Undefined header", sb.ToString());
				k.error_query(out code, sb);
				Assert.Equal(0, code);
				k.InvalidateAllAttributes();
				// The 1000 range is refused, and the failure's elaboration stays readable until
				// ClearErrorInfo empties it.
				Assert.Throws<ExternalException>(() => k.SetDouble(KE622XProperties.Range, "", 1000));
				Assert.StartsWith("Invalid value", k.GetString(KE622XProperties.ErrorElaboration, ""));
				k.ClearErrorInfo();
				Assert.Equal("", k.GetString(KE622XProperties.ErrorElaboration, ""));
			}
		}

		[Fact]
		public void RawIoReachesTheSourceAndTheNanovoltmeterBehindIt()
		{
			using (KE622X k = Open(12))
			{
				// 2 mA into 1000 ohm is 2 V, which the nanovoltmeter behind the source reads.
				k.ConfigureSourceDC(K.DcCurrent, 2e-3, 2e-3, false, 10, K.StandbyOff);
				k.EnableSource(K.SourceDc, K.ImmediateOn);
				k.WriteInstrDataRemote("*IDN?");
				StringBuilder sb = new StringBuilder(256);
				int n;
				// The remote calls reach the nanovoltmeter, not the source.
				k.ReadInstrDataRemote(256, sb, out n);
				Assert.StartsWith("SIMULATED INSTRUMENTS,MODEL 2182A,", sb.ToString());
				k.WriteInstrDataRemote("READ?");
				k.ReadInstrDataRemote(256, sb, out n);
				// The raw reply keeps its newline, and n counts both characters.
				Assert.Equal("2\n", sb.ToString());
				Assert.Equal(2, n);
				// READ? sent to the source also returns 2; once Query has drained the reply, a
				// further read finds nothing and fails with the code checked.
				Assert.Equal("2", Query(k, "READ?"));
				ExternalException e = Assert.Throws<ExternalException>(() => k.ReadInstrData(256, sb, out n));
				Assert.Equal(unchecked((int)0xBFFF0015), e.ErrorCode);
			}
		}

		[Fact]
		public void AttributesOfEveryTypeAndTheirErrors()
		{
			using (KE622X k = Open(13))
			{
				// One attribute of each type is set and read back; the 700-character string is
				// longer than the 256 buffers used elsewhere.
				k.SetInt32(KE622XProperties.FilterCount, "", 20);
				Assert.Equal(20, k.GetInt32(KE622XProperties.FilterCount, ""));
				k.SetDouble(KE622XProperties.MxbMFactor, "", 2.5);
				Assert.Equal(2.5, k.GetDouble(KE622XProperties.MxbMFactor, ""));
				k.SetBoolean(KE622XProperties.MathEnabled, "", true);
				Assert.True(k.GetBoolean(KE622XProperties.MathEnabled, ""));
				string text = new string('x', 700);
				k.SetString(KE622XProperties.DisplayMessageText, "", text);
				Assert.Equal(text, k.GetString(KE622XProperties.DisplayMessageText, ""));
				k.SetSession(KE622XProperties.IoSession, "", new IntPtr(77));
				Assert.Equal(new IntPtr(77), k.GetSession(KE622XProperties.IoSession, ""));
				Assert.Equal("MODEL 6221", k.GetString(KE622XProperties.InstrumentModel, ""));
				// An unknown id, a type that doesn't match the attribute, and a write to the model
				// string each fail.
				ExternalException e = Assert.Throws<ExternalException>(() => k.GetInt32((KE622XProperties)1234, ""));
				Assert.Equal(unchecked((int)0xBFFA000C), e.ErrorCode);
				Assert.Equal("Attribute ID not recognized: 1234", e.Message);
				e = Assert.Throws<ExternalException>(() => k.GetDouble(KE622XProperties.FilterCount, ""));
				Assert.Equal(unchecked((int)0xBFFA0015), e.ErrorCode);
				Assert.Throws<ExternalException>(() => k.SetInt32(KE622XProperties.InstrumentModel, "", 1));
			}
		}

		[Fact]
		public void ARefusedCallChangesNothingAndRecordsNothing()
		{
			using (KE622X k = Open(15, "RecordCoercions=true"))
			{
				// The 0.2 A point and 33 V compliance are refused, and compliance and range keep
				// their 10 V and 2 mA: none of the call is applied.
				Assert.Throws<ExternalException>(() => k.ConfigureSourceCustom(K.DcCurrent, 20e-3, 2, new[] { 1e-3, 0.2 }, false, 33, K.StandbyOff));
				Assert.Equal(10, k.GetDouble(KE622XProperties.SourceCurrentCompliance, ""));
				Assert.Equal(2e-3, k.GetDouble(KE622XProperties.SourceCurrentRange, ""));
				// A ramp stop of 0.2 A fails and the sweep count stays 1, not 4.
				Assert.Throws<ExternalException>(() => k.ConfigureRampSweep(2e-3, K.Linear, 1e-3, 0.2, 3, 10, 0.5, 4));
				Assert.Equal(1, k.GetInt32(KE622XProperties.SweepCount, ""));
				// A step width of 0 fails and the list stays empty.
				Assert.Throws<ExternalException>(() => k.ConfigureCustomSweep(2e-3, 1, new[] { 1e-3 }, new double[] { 10 }, new double[] { 0 }, 1));
				Assert.Equal("", k.GetString(KE622XProperties.ListCurrentValues, ""));
				Assert.Throws<ExternalException>(() => k.ConfigureSourceArbWaveform(1, new[] { 0.5 }, 1e-3, 0, 0, 2e-3, 10, K.Infinite, 0, 1));
				Assert.Throws<ExternalException>(() => k.SaveArbWaveform(K.WfmArb0, K.WfmArb1));
				Assert.Throws<ExternalException>(() => k.ConfigureSourceDC(K.DcCurrent, 5e-3, 0.2, false, 10, K.StandbyOff));
				StringBuilder sb = new StringBuilder(256);
				// None of the refused calls left a coercion record.
				k.GetNextCoercionRecord(256, sb);
				Assert.Equal("", sb.ToString());
				// A value that no attribute id names is named by its parameter.
				ExternalException e = Assert.Throws<ExternalException>(() => k.ConfigurePhaseMark("", 7, 90, true));
				Assert.Equal("Invalid value for parameter or property: 7 for Phase_Mark_Channel, accepted 1 to 6", e.Message);
			}
		}

		[Fact]
		public void RangeCheckRejectsAValueUnlessItIsOff()
		{
			using (KE622X k = Open(14))
			{
				// With range checking on, 0.2 A lies outside -0.105 to 0.105 and the level stays
				// 0; with it off, the same call stores 0.2.
				ExternalException e = Assert.Throws<ExternalException>(() => k.ConfigureSourceDC(K.DcCurrent, 2e-3, 0.2, false, 10, K.StandbyOff));
				Assert.Equal("Invalid value for parameter or property: 0.2 for attribute 1152909, accepted -0.105 to 0.105", e.Message);
				Assert.Equal(0.0, k.GetDouble(KE622XProperties.SourceCurrentLevelImmediate, ""));
				k.SetBoolean(KE622XProperties.RangeCheck, "", false);
				k.ConfigureSourceDC(K.DcCurrent, 2e-3, 0.2, false, 10, K.StandbyOff);
				Assert.Equal(0.2, k.GetDouble(KE622XProperties.SourceCurrentLevelImmediate, ""));
			}
		}
	}
}
