/*
 * Exercises the Ke24xx driver against simulated source-measure instruments on a fixed 1000 ohm
 * load, one GPIB address per test so that their instrument states stay apart. Each test opens a
 * session, configures the instrument through the driver's calls and checks the result in one of
 * two ways: by readings worked out from Ohm's law and the compliance limit, or by raw SCPI queries
 * sent through the Query helper. Failures are checked through Fails, which matches the driver's
 * error constant and requires a specific message. Expected readings are the source level times or
 * divided by Load, clamped at whichever limit is reached first.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Dalsatec.VXIPnP.NET2;
using Xunit;
using K = Dalsatec.VXIPnP.NET2.Ke24xxConstants;

namespace Dalsatec.Tests
{
	public class Ke24xxTests
	{
		/// <summary>
		/// Writes the query, reads at most 256 characters back and strips the trailing newline, so
		/// replies compare directly against plain strings such as "2.5".
		/// </summary>
		static string Query(Ke24xx k, string q)
		{
			k.WriteInstrData(q);
			StringBuilder sb = new StringBuilder(256);
			int n;
			k.ReadInstrData(256, sb, out n);
			return sb.ToString().TrimEnd('\n');
		}

		// The simulated load across the output terminals, in ohms.
		const double Load = 1000;

		/// <summary>
		/// Every call opens with both flags true; tests that need to see earlier state survive pass
		/// false as the last argument instead.
		/// </summary>
		static Ke24xx Open(int address)
		{
			return new Ke24xx("GPIB1::" + address + "::INSTR", true, true);
		}

		// The driver's error constant and text that a call fails with.
		static void Fails(int code, Action call)
		{
			// Assert.Throws requires exactly ExternalException, not a subclass. The message check
			// ensures the code maps to real text rather than the generic fallback.
			ExternalException e = Assert.Throws<ExternalException>(call);
			Assert.Equal(code, e.ErrorCode);
			Assert.NotEqual("Unknown status code", e.Message);
		}

		[Fact]
		public void OpensAndAnotherSessionFindsTheInstrumentAsLeft()
		{
			const string name = "GPIB1::24::INSTR";
			// The first session sets the voltage level and then disposes. The second, opened with
			// the last argument false, must read back the same 2.5.
			using (Ke24xx k = new Ke24xx(name, true, true))
			{
				Assert.StartsWith("SIMULATED INSTRUMENTS,MODEL 2400,", Query(k, "*IDN?"));
				k.WriteInstrData("SOUR:VOLT:IMM 2.5");
			}
			using (Ke24xx k = new Ke24xx(name, true, false))
				Assert.Equal("2.5", Query(k, "SOUR:VOLT:IMM?"));
		}

		[Fact]
		public void BadNamesAndCallsAfterDisposeThrowTheTextOfErrorMessage()
		{
			// Address 31 has no simulated instrument behind it, so construction itself throws,
			// carrying the code paired with the shown message.
			ExternalException e = Assert.Throws<ExternalException>(() => new Ke24xx("GPIB1::31::INSTR", true, true));
			Assert.Equal(unchecked((int)0xBFFF0011), e.ErrorCode);
			Assert.Equal("Insufficient location information or resource not present in the system", e.Message);
			Ke24xx k = new Ke24xx("GPIB1::25::INSTR", true, true);
			k.Dispose();
			// After Dispose the session handle is gone, so even a plain write fails with the
			// invalid-session code.
			e = Assert.Throws<ExternalException>(() => k.WriteInstrData("*RST"));
			Assert.Equal(unchecked((int)0xBFFF000E), e.ErrorCode);
			Assert.Equal("Invalid session handle", e.Message);
			KE6485Tests.ConstructWithoutDriver("Dalsatec.VXIPnP.NET2.Ke24xx", "GPIB1::26::INSTR", true, true);
		}
	
		[Fact]
		public void SinglePointsThroughTheLoadUpToTheCompliance()
		{
			using (Ke24xx k = Open(2))
			{
				double[] r = new double[1];
				// 1 mA into 1000 ohms gives 1 V, well under the 10 V compliance.
				k.Perform_DC_IV(K._1mARange, 10, 1e-3, K._20VRange, K.MediumSpeed, r);
				Assert.Equal(1e-3 * Load, r[0], 9);
				// 5 mA would need 5 V, so the 2.5 V compliance clamps the reading at 2.5.
				k.Perform_DC_IV(K._10mARange, 2.5, 5e-3, K.AutoRange, K.FastSpeed, r);
				Assert.Equal(2.5, r[0], 9);
				// 0.5 V across 1000 ohms is 0.5 mA, below the 1 mA compliance.
				k.Perform_DC_VI(K._2VRange, 1e-3, 20, 0.5, K._1mARange, K.SlowSpeed, r);
				Assert.Equal(0.5 / Load, r[0], 12);
				// 2 V would drive 2 mA, so the reading stops at the 1 mA compliance.
				k.Perform_DC_VI(K._2VRange, 1e-3, 20, 2, K._1mARange, K.SlowSpeed, r);
				Assert.Equal(1e-3, r[0], 12);
				// The 8 V level is held at 5 V by the third value, giving 5 mA, which is far below
				// the 0.1 A compliance.
				k.Perform_DC_VI(K._20VRange, 0.1, 5, 8, K.AutoRange, K.SlowSpeed, r);
				Assert.Equal(5 / Load, r[0], 12);
				k.Configure_DC_IV(K._1mARange, 10, 1e-3, K._20VRange, K.MediumSpeed);
				k.Configure_DC_VI(K._2VRange, 1e-3, 20, 1.5, K._1mARange, K.SlowSpeed);
				Assert.Equal("1.5", Query(k, "SOUR:VOLT:IMM?"));
				// 40 is not one of the range constants, so configuration is refused before
				// anything is sourced.
				Fails(K.UnsupportedRange, () => k.Configure_DC_IV(K._1mARange, 10, 1e-3, 40, K.MediumSpeed));
				// A Perform_* call takes one arm cycle: it writes its own point only.
				k.ConfigureArmLayer(3, K.TrigOnImmediate, 0, K.TlinkDirSource, 1, 2, K.ArmOutNever);
				// The second element starts at -1 so the test can show that the call left it
				// untouched.
				double[] two = { 0, -1 };
				k.Perform_DC_IV(K._1mARange, 10, 1e-3, K._20VRange, K.MediumSpeed, two);
				Assert.Equal(new[] { 1e-3 * Load, -1 }, two);
			}
		}

		[Fact]
		public void SweepsGoLinearOrLogUpOrDown()
		{
			using (Ke24xx k = Open(3))
			{
				double[] r = new double[3];
				// 1, 2 and 3 mA through 1000 ohms give 1, 2 and 3 V; the 10 V compliance never
				// binds.
				k.Perform_Sweep_IV(K.SweepRangingBest, K.SweepSpacingLinear, K.SweepDirUp, 10, 1e-3, 3e-3, 3, K.AutoRange, K.FastSpeed, r);
				Assert.Equal(new double[] { 1, 2, 3 }, r);
				k.Perform_Sweep_IV(K.SweepRangingAuto, K.SweepSpacingLinear, K.SweepDirDown, 10, 1e-3, 3e-3, 3, K.AutoRange, K.FastSpeed, r);
				Assert.Equal(new double[] { 3, 2, 1 }, r);
				// Log spacing from 0.1 mA to 10 mA in three points steps by a factor of ten,
				// giving 0.1, 1 and 10 V within the 20 V compliance.
				k.Perform_Sweep_IV(K.SweepRangingFixed, K.SweepSpacingLog, K.SweepDirUp, 20, 1e-4, 1e-2, 3, K.AutoRange, K.FastSpeed, r);
				Assert.Equal(0.1, r[0], 9);
				Assert.Equal(1, r[1], 9);
				Assert.Equal(10, r[2], 9);
				// The levels 1, 2 and 3 V would draw 1, 2 and 3 mA, but the last one is clamped at
				// the 2 mA compliance.
				k.Perform_Sweep_VI(K.SweepRangingBest, K.SweepSpacingLinear, K.SweepDirUp, 2e-3, 20, 1, 3, 3, K.AutoRange, K.FastSpeed, r);
				Assert.Equal(new[] { 1e-3, 2e-3, 2e-3 }, r);
				k.Configure_Sweep_VI(K.SweepRangingBest, K.SweepSpacingLinear, K.SweepDirUp, 2e-3, 20, 1, 3, 3, K.AutoRange, K.FastSpeed);
				k.Configure_Sweep_IV(K.SweepRangingBest, K.SweepSpacingLog, K.SweepDirDown, 10, 1e-3, 3e-3, 5, K.AutoRange, K.FastSpeed);
				// The later Configure_Sweep_IV overrides the earlier call's linear spacing.
				Assert.Equal("LOG", Query(k, "SOUR:SWE:SPAC?"));
				// Equal start and stop values are refused.
				Fails(K.SweepStartStop, () => k.Configure_Sweep_IV(K.SweepRangingBest, K.SweepSpacingLinear, K.SweepDirUp, 10, 1e-3, 1e-3, 3, K.AutoRange, K.FastSpeed));
				// A log sweep starting at -1 V is refused with the same code.
				Fails(K.SweepStartStop, () => k.Perform_Sweep_VI(K.SweepRangingBest, K.SweepSpacingLog, K.SweepDirUp, 1e-3, 20, -1, 3, 3, K.AutoRange, K.FastSpeed, r));
			}
		}

		[Fact]
		public void ListsAndMemoryPointsSourceTheirValues()
		{
			using (Ke24xx k = Open(4))
			{
				double[] r = new double[3];
				// The 5 mA point would need 5 V and stops at the 4 V compliance; the negative
				// point yields a negative voltage.
				k.Perform_List_IV(3, new[] { 1e-3, -2e-3, 5e-3 }, 4, K.AutoRange, K.FastSpeed, r);
				Assert.Equal(new double[] { 1, -2, 4 }, r);
				// The 3 V point would draw 3 mA and is clamped at 2 mA. Only the first two slots
				// are compared because the list has two points.
				k.Perform_List_VI(2, new double[] { 1, 3 }, 2e-3, 20, K.AutoRange, K.FastSpeed, r);
				Assert.Equal(new[] { 1e-3, 2e-3 }, new[] { r[0], r[1] });
				k.Configure_List_IV(2, new[] { 1e-3, 2e-3 }, 4, K.AutoRange, K.FastSpeed);
				k.Configure_List_VI(2, new double[] { 1, 2 }, 1e-3, 20, K.AutoRange, K.FastSpeed);
				k.ConfigureSourceList(K.SourceVoltageFunction, 3, new double[] { 1, 2, 3 });
				Assert.Equal("1,2,3", Query(k, "SOUR:LIST:VOLT?"));
				// 101 values are refused, and so is an empty list on the next line.
				Fails(K.ErrorCreatingList, () => k.ConfigureSourceList(K.SourceCurrentFunction, 101, new double[101]));
				Fails(K.ErrorCreatingList, () => k.Configure_List_IV(0, new double[0], 4, K.AutoRange, K.FastSpeed));
				k.ConfigureSourceMode(K.SourceCurrentFunction, K.SourceFixedMode, K.SourceDcShape, K.AutoRange);
				k.ConfigureSourceCompliance(K.SourceCurrentFunction, 10);
				k.SaveMemSweepPoint(1);
				k.SaveSetup(K.UserSetup0);
				k.ConfigureSourceLevel(K.SourceCurrentFunction, 1e-3, K.SourceLevelImmediate);
				k.SaveMemSweepPoint(1);
				k.ConfigureSourceCompliance(K.SourceCurrentFunction, 2);
				k.ConfigureSourceLevel(K.SourceCurrentFunction, 4e-3, K.SourceLevelImmediate);
				// Point 2 keeps the 2 V compliance that was active when it was saved. The
				// compliance is restored to 10 V afterwards.
				k.SaveMemSweepPoint(2);
				k.ConfigureSourceCompliance(K.SourceCurrentFunction, 10);
				k.UseMemorySweepMode();
				// A trigger count of 2 runs both memory points in one Read.
				k.ConfigureTriggerLayer(2, K.TrigOnImmediate, 0, K.TlinkDirSource, 1, K.TrgInOutNever, 2, K.TrgInOutNever);
				k.EnableSourceOutput(true);
				int n;
				k.Read(K.ReadVoltage, out n, r);
				// Each point sources with its own compliance: 4 mA stops at the 2 V it was saved with.
				Assert.Equal(new double[] { 1, 2 }, new[] { r[0], r[1] });
				// The points are kept like the setups: reset, init with reset and a recall leave them.
				k.reset();
				// The recall reapplies the setup saved before either point was stored, yet point 1
				// still recalls below.
				k.RecallSetup(K.UserSetup0);
				// A second session opened with reset on the same address also leaves the stored
				// points in place.
				new Ke24xx("GPIB1::4::INSTR", true, true).Dispose();
				k.RecallMemSweepPoint(1);
				Assert.Equal("0.001", Query(k, "SOUR:CURR:IMM?"));
				// Point 3 was never saved, so recalling it fails.
				Fails(K.UnsupportedRange, () => k.RecallMemSweepPoint(3));
				k.ResetBatteryBackRAM();
				// Once battery-backed RAM is reset, point 1 is gone as well.
				Fails(K.UnsupportedRange, () => k.RecallMemSweepPoint(1));
			}
		}

		[Fact]
		public void SourceSetUpReachesTheInstrumentAndTheReadings()
		{
			using (Ke24xx k = Open(5))
			{
				k.ConfigureSourceMode(K.SourceCurrentFunction, K.SourceFixedMode, K.SourceDcShape, K._10mARange);
				k.ConfigureSourceDelay(false, 0.01);
				// The present function is current, so compliance applies to voltage; it is checked
				// through SENS:VOLT:PROT below.
				k.ConfigureSourceCompliance(K.SourceActualFunction, 3);
				k.ConfigureVSourceProtection(20);
				k.ConfigureSourceLevel(K.SourceCurrentFunction, 5e-3, K.SourceLevelImmediate);
				k.EnableSourceAutoClear(false);
				k.ConfigureOutputOffMode(K.OffModeZero);
				k.EnableSourceOutput(true);
				int n;
				double[] r = new double[11];
				// One reading with two quantities fills r[0] and r[1]. 5 mA would need 5 V, so it
				// clamps at 3 V and 3 mA flows.
				k.Read(K.ReadVoltage | K.ReadCurrent, out n, r);
				Assert.Equal(1, n);
				Assert.Equal(new[] { 3, 3 / Load }, new[] { r[0], r[1] });
				Assert.Equal("3", Query(k, "SENS:VOLT:PROT?"));
				Assert.Equal("ZERO", Query(k, "OUTP:SMOD?"));
				Assert.Equal("0.01", Query(k, "SOUR:CURR:RANG?"));
				// Lowering the voltage protection to 2 V clamps the next reading from 3 V to 2 V.
				k.ConfigureVSourceProtection(2);
				k.Read(K.ReadVoltage, out n, r);
				Assert.Equal(2, r[0]);
				k.ConfigureSourceSweep(K.SourceVoltageFunction, K.SweepSpacingLinear, K.SweepDirUp, K.SweepRangingBest, 0, 1, 11);
				Assert.Equal("11", Query(k, "SOUR:SWE:POIN?"));
				k.EnableSourceOutput(false);
				k.Read(K.ReadVoltage, out n, r);
				// With the output off, the reading is exactly zero.
				Assert.Equal(0.0, r[0]);
				// Auto-clear turns the output on for each reading and off after it.
				k.ConfigureVSourceProtection(20);
				k.ConfigureSourceCompliance(K.SourceCurrentFunction, 10);
				k.ConfigureSourceMode(K.SourceCurrentFunction, K.SourceListMode, K.SourceDcShape, K._10mARange);
				k.ConfigureSourceList(K.SourceCurrentFunction, 3, new[] { 1e-3, 2e-3, 7e-3 });
				k.EnableSourceAutoClear(true);
				k.Read(K.ReadVoltage, out n, r);
				// List points of 1, 2 and 7 mA give 1, 2 and 7 V under the 10 V compliance, and
				// the output is off again afterwards.
				Assert.Equal(new[] { 1, 2, 7e-3 * Load }, new[] { r[0], r[1], r[2] });
				Assert.Equal("OFF", Query(k, "OUTP?"));
				k.EnableSourceAutoClear(false);
				// SourceActualFunction is the present function; a triggered level is sourced when the trigger comes.
				k.ConfigureSourceMode(K.SourceVoltageFunction, K.SourceFixedMode, K.SourceDcShape, K._20VRange);
				// Passing SourceActualFunction keeps voltage, set by the previous call, and only
				// changes the range to 2 V.
				k.ConfigureSourceMode(K.SourceActualFunction, K.SourceFixedMode, K.SourceDcShape, K._2VRange);
				Assert.Equal(new[] { "VOLT", "2" }, new[] { Query(k, "SOUR:FUNC?"), Query(k, "SOUR:VOLT:RANG?") });
				k.ConfigureSourceCompliance(K.SourceVoltageFunction, 0.1);
				k.ConfigureSourceLevel(K.SourceVoltageFunction, 1.5, K.SourceLevelImmediate);
				k.ConfigureSourceLevel(K.SourceVoltageFunction, 1.2, K.SourceLevelTriggered);
				k.EnableSourceOutput(true);
				k.Read(K.ReadCurrent, out n, r);
				// The triggered 1.2 V replaces the immediate 1.5 V when Read triggers, so 1.2 mA
				// flows.
				Assert.Equal(1.2 / Load, r[0], 12);
				k.ConfigureSourceLevel(K.SourceVoltageFunction, 1.5, K.SourceLevelImmediate);
				k.Read(K.ReadCurrent, out n, r);
				// Setting an immediate level again makes the next reading use 1.5 V.
				Assert.Equal(1.5 / Load, r[0], 12);
				Fails(K.NotA2430, () => k.ConfigurePulse(1e-3, 1e-3));
				Fails(K.NotA2430, () => k.ConfigureSourceMode(K.SourceCurrentFunction, K.SourceFixedMode, K.SourcePulseShape, K.AutoRange));
				// Function value 2 is not a supported source function.
				Fails(K.UnsupportedSourceFunc, () => k.ConfigureSourceLevel(2, 1, K.SourceLevelImmediate));
			}
			// A USB name with the model code 0x2430 reaches a 2430: pulses, and the rules of pulse mode.
			using (Ke24xx k = new Ke24xx("USB0::0x05E6::0x2430::4711::INSTR", true, true))
			{
				// The model code in the USB name selects the 2430, which is confirmed by the
				// identification string.
				Assert.StartsWith("SIMULATED INSTRUMENTS,MODEL 2430,", Query(k, "*IDN?"));
				k.ConfigurePulse(1e-3, 2e-3);
				Assert.Equal("0.001", Query(k, "SOUR:PULS:WIDT?"));
				// Pulse shape needs a fixed range, so AutoRange is refused while 10 mA is accepted
				// below.
				Fails(K.Ke2430AutorangeNotAllowed, () => k.ConfigureSourceMode(K.SourceCurrentFunction, K.SourceFixedMode, K.SourcePulseShape, K.AutoRange));
				k.ConfigureSourceMode(K.SourceCurrentFunction, K.SourceFixedMode, K.SourcePulseShape, K._10mARange);
				k.ConfigureSourceCompliance(K.SourceCurrentFunction, 10);
				k.ConfigureSourceLevel(K.SourceCurrentFunction, 2e-3, K.SourceLevelImmediate);
				k.EnableSourceOutput(true);
				int n;
				double[] r = new double[1];
				k.Read(K.ReadVoltage, out n, r);
				// A 2 mA pulse level into 1000 ohms reads 2 V.
				Assert.Equal(2e-3 * Load, r[0]);
				// Each of the next calls is refused with its own 2430-specific code.
				Fails(K.Ke2430ConcNotAllowed, () => k.EnableConcurrent(true));
				Fails(K.Ke2430OffModeNotAllowed, () => k.ConfigureOutputOffMode(K.OffModeZero));
				Fails(K.Ke2430AutorangeNotAllowed, () => k.ConfigureDCVSense(K.AutoRange, 1));
				Fails(K.Ke2430OcomNotAllowed, () => k.ConfigureRESSense(K._2kOhmsRange, 1, K.AutoOhms, true));
				Fails(K.Ke2430FilterNotAllowed, () => k.EnableFilter(true));
				Fails(K.Ke2430IgnoredCommand, () => k.ConfigureSourceDelay(false, 0.01));
			}
		}

		[Fact]
		public void SenseSetUpAndItsRules()
		{
			using (Ke24xx k = Open(6))
			{
				k.EnableConcurrent(false);
				// Selecting more than one sense function needs concurrent mode. A single function
				// on the next line is accepted.
				Fails(K.ConcNotEnabled, () => k.SelectSenseFunc(true, true, false));
				k.SelectSenseFunc(false, true, false);
				k.EnableConcurrent(true);
				k.SelectSenseFunc(true, true, true);
				Assert.Equal("'VOLT','CURR','RES'", Query(k, "SENS:FUNC?"));
				k.ConfigureDCVSense(K._20VRange, 1);
				Assert.Equal("20", Query(k, "SENS:VOLT:RANG?"));
				k.ConfigureDCISense(K.AutoRange, 0.1);
				Assert.Equal("ON", Query(k, "SENS:CURR:RANG:AUTO?"));
				k.ConfigureRESSense(K._2kOhmsRange, 1, K.AutoOhms, true);
				Assert.Equal("AUTO", Query(k, "SENS:RES:MODE?"));
				k.ConfigureFilter(K.RepeatFilter, 10);
				k.EnableFilter(true);
				Assert.Equal("REP", Query(k, "SENS:AVER:TCON?"));
				// NPLC 20 is refused as invalid; current range 17 and filter count 101 are refused
				// as unsupported ranges.
				Fails(K.InvalidNplc, () => k.ConfigureDCVSense(K._20VRange, 20));
				Fails(K.UnsupportedRange, () => k.ConfigureDCISense(17, 1));
				Fails(K.UnsupportedRange, () => k.ConfigureFilter(K.RepeatFilter, 101));
			}
		}

		[Fact]
		public void TheTriggerModelDecidesTheReadings()
		{
			using (Ke24xx k = Open(7))
			{
				k.Configure_DC_IV(K._1mARange, 10, 2e-3, K.AutoRange, K.FastSpeed);
				k.EnableSourceOutput(true);
				k.ConfigureArmLayer(2, K.TrigOnImmediate, 0.1, K.TlinkDirSource, 1, 2, K.ArmOutNever);
				// An arm count of 2 times a trigger count of 3 yields six readings per Initiate.
				k.ConfigureTriggerLayer(3, K.TrigOnImmediate, 0, K.TlinkDirAccept, 1, K.TrgInOutSource, 2, K.TrgInOutMeas);
				k.ClearTriggers();
				int n;
				double[] r = new double[24];
				// Nothing has been initiated yet, so Fetch has no readings to return and fails.
				Fails(K.ReadError, () => k.Fetch(K.ReadVoltage, out n, r));
				k.Initiate();
				k.Fetch(K.ReadVoltage | K.ReadCurrent | K.ReadResistance, out n, r);
				Assert.Equal(6, n);
				// Three values per reading across six readings fill r[0..17], so r[15..17] is the
				// last reading: 2 mA gives 2 V and 1000 ohms.
				Assert.Equal(new[] { 2, 2e-3, Load }, new[] { r[15], r[16], r[17] });
				k.Read(K.ReadTime, out n, r);
				// Timestamps of the six readings never run backwards.
				Assert.True(r[5] >= r[0]);
				k.Abort();
				// Abort discards the pending readings, so Fetch fails again.
				Fails(K.ReadError, () => k.Fetch(K.ReadVoltage, out n, r));
				// Arm event 9 is not a supported value.
				Fails(K.UnsupportedRange, () => k.ConfigureArmLayer(2, 9, 0.1, K.TlinkDirSource, 1, 2, K.ArmOutNever));
			}
		}

		[Fact]
		public void TheBufferKeepsWhatItWasFed()
		{
			using (Ke24xx k = Open(8))
			{
				k.Configure_DC_VI(K._2VRange, 1e-3, 20, 0.5, K.AutoRange, K.FastSpeed);
				k.EnableSourceOutput(true);
				k.ConfigureBuffer(3, K.BufTstmodeDelta);
				int n;
				double[] r = new double[6];
				// The buffer's timestamp format leaves Read's time since the timestamp was reset.
				k.Read(K.ReadTime, out n, r);
				Assert.True(r[0] > 0);
				k.EnableBuffer(true);
				for (int i = 0; i < 4; i++)
					k.Read(K.ReadVoltage, out n, r);
				// Current and time interleave per reading, so r[4] is the third current and r[1]
				// the first timestamp, which is zero in delta mode.
				k.ReadBuffer(K.ReadCurrent | K.ReadTime, out n, r);
				Assert.Equal(3, n);
				Assert.Equal(0.5 / Load, r[4], 12);
				Assert.Equal(0.0, r[1]);
				k.ClearBuffer();
				k.ReadBuffer(K.ReadCurrent, out n, r);
				Assert.Equal(0, n);
			}
		}

		[Fact]
		public void DigitalOutputAndTheContactCheck()
		{
			using (Ke24xx k = Open(9))
			{
				k.ConfigureDigitalOutput(K.DigoutBit4Eot, 0);
				// 8 is refused as too large for the port, while 5 is accepted and read back.
				Fails(K.DigvalLargerThanPortSize, () => k.SetDigitalOutput(8));
				k.SetDigitalOutput(5);
				Assert.Equal("5", Query(k, "SOUR2:TTL?"));
				k.ConfigureContactCheck(K.ContactCheckResRange2Ohms, true, 0.5, true, 9);
				bool failed;
				// Before the check is enabled, no failure is reported.
				k.QueryContactCheckFailure(out failed);
				Assert.False(failed);
				k.EnableContactCheck(true);
				k.QueryContactCheckFailure(out failed);
				Assert.True(failed);
				// A failed check drives the configured pattern 9 onto the digital output.
				Assert.Equal("9", Query(k, "SOUR2:TTL?"));
				// With the 15 ohm threshold the same contact passes.
				k.ConfigureContactCheck(K.ContactCheckResRange15Ohms, true, 0.5, true, 9);
				k.QueryContactCheckFailure(out failed);
				Assert.False(failed);
				Fails(K.InvalidContactResRange, () => k.ConfigureContactCheck(7, true, 0.5, true, 9));
			}
		}

		[Fact]
		public void FrontPanelAndSystemSettings()
		{
			using (Ke24xx k = Open(10))
			{
				k.ConfigureDisplayResolution(K.Display55Digits);
				k.EnableDisplay(true);
				k.EnableDisplayMessage(K.DisplayTopLine, K.DisplayMessageMode, "MEASURING");
				Assert.Equal("\"MEASURING\"", Query(k, "DISP:WIND1:MESS?"));
				k.EnableRemoteSensing(true);
				k.SelectGuardType(K.GuardOhms);
				k.EnableBeeper(false);
				k.EnableAutoZero(true);
				k.SelectLineFrequency(K.Lfreq50);
				k.SelectTerminals(K.UseRearTerminals);
				k.SetAutoRangeChangeMode(K.RcmodeMultiple);
				k.EnableAutoTimestampReset(true);
				k.ResetTimestamp();
				Assert.Equal(new[] { "6", "ON", "OHMS", "50", "REAR", "MULT" },
					new[] { Query(k, "DISP:RES?"), Query(k, "SENS:DIAG:REM:SENS?"), Query(k, "SENS:DIAG:GUAR:TYPE?"), Query(k, "SENS:DIAG:LFR:MODE?"), Query(k, "SENS:DIAG:TER?"), Query(k, "SENS:DIAG:RANG?") });
				k.SaveSetup(K.UserSetup1);
				// Reset changes the terminals, and recalling UserSetup1 brings REAR back.
				k.reset();
				k.RecallSetup(K.UserSetup1);
				Assert.Equal("REAR", Query(k, "SENS:DIAG:TER?"));
				// Choosing UserSetup1 as power-on setup makes the next session, opened with reset,
				// start with guard OHMS.
				k.SelectPOSetup(K.UserSetup1);
			}
			using (Ke24xx k = Open(10))
			{
				Assert.Equal("OHMS", Query(k, "SENS:DIAG:GUAR:TYPE?"));
				k.ResetBatteryBackRAM();
				// Clearing battery-backed RAM erases the saved setup, so recalling it fails with a
				// device error.
				Fails(K.DeviceError, () => k.RecallSetup(K.UserSetup1));
				Fails(K.UnsupportedRange, () => k.SelectLineFrequency(55));
			}
		}

		[Fact]
		public void StatusRegistersFollowWhatHappened()
		{
			using (Ke24xx k = Open(11))
			{
				k.Configure_DC_IV(K._1mARange, 0.5, 1e-3, K.AutoRange, K.FastSpeed);
				k.EnableSourceOutput(true);
				// Bit 64 enabled in the measurement register and bit 1 enabled in SRE route a
				// reading-available event to the service request.
				k.WriteRegister(K.RegMeasEnab, 64);
				k.WriteRegister(K.RegSre, 1);
				int x, n;
				k.ReadRegister(K.RegMeasEnab, out x);
				Assert.Equal(64, x);
				k.ConfigureSRQEvents((uint)K.SrqOnReadingAvailable);
				bool srq;
				k.GetSRQ(out srq);
				Assert.False(srq);
				k.EnableOPC();
				bool opc;
				k.GetOPC(out opc);
				Assert.False(opc);
				// Before the read, neither OPC nor SRQ is set; the read sets both.
				k.Read(K.ReadVoltage, out n, new double[1]);
				k.GetOPC(out opc);
				Assert.True(opc);
				k.GetSRQ(out srq);
				Assert.True(srq);
				k.Spoll(out x);
				// Masking with 65 checks that bits 1 and 64 are both set in the status byte.
				Assert.Equal(1 | 64, x & 65);
				k.ReadRegister(K.RegMeasEvent, out x);
				Assert.Equal(64 | 16384, x & (64 | 16384));
				// Reading the event register cleared it, so the second read returns 0, while the
				// condition register below still has bit 16384 set.
				k.ReadRegister(K.RegMeasEvent, out x);
				Assert.Equal(0, x);
				k.ReadRegister(K.RegMeasCond, out x);
				Assert.Equal(16384, x & 16384);
				k.ClearEnableRegisters();
				k.ReadRegister(K.RegSre, out x);
				Assert.Equal(0, x);
				k.ClearEventRegisters();
				k.ReadRegister(K.RegOperEvent, out x);
				Assert.Equal(0, x);
				k.ConfigureSRQEvents((uint)K.SrqOnCommandError);
				k.GetSRQ(out srq);
				Assert.False(srq);
				// An unknown command raises a command error, which now triggers SRQ.
				k.WriteInstrData("BAD?");
				k.GetSRQ(out srq);
				Assert.True(srq);
				bool tripped;
				k.QueryInterlockTripped(out tripped);
				Assert.False(tripped);
				// Enabling the interlock on the simulated instrument reports it as tripped.
				k.EnableInterlock(true);
				k.QueryInterlockTripped(out tripped);
				Assert.True(tripped);
				// A tripped interlock holds the output off.
				double[] v = new double[1];
				k.Read(K.ReadVoltage, out n, v);
				Assert.Equal(0.0, v[0]);
				// The status byte cannot be written.
				Fails(K.UnsupportedRange, () => k.WriteRegister(K.RegStb, 1));
			}
		}

		[Fact]
		public void UtilityCallsReportTheInstrumentsErrors()
		{
			using (Ke24xx k = Open(12))
			{
				k.WriteInstrData("SOUR:VOLT:IMM 1");
				k.reset();
				k.WriteInstrData("SOUR:VOLT:IMM?");
				k.WriteInstrData("BAD?");
				int code;
				StringBuilder sb = new StringBuilder(256);
				// GetLastError leaves the entry queued: error_query then returns the same -113,
				// and a second call returns 0.
				k.GetLastError(out code, sb);
				Assert.Equal(-113, code);
				k.error_query(out code, sb);
				Assert.Equal(-113, code);
				Assert.Equal("Undefined header", sb.ToString());
				k.error_query(out code, sb);
				Assert.Equal(0, code);
				k.WriteInstrData("BAD?");
				// ClearErrorQueue drops the new error, so the next query returns "No error".
				k.ClearErrorQueue();
				k.error_query(out code, sb);
				Assert.Equal("No error", sb.ToString());
				short result;
				k.self_test(out result, sb);
				Assert.Equal(0, result);
				StringBuilder fw = new StringBuilder(256);
				// The second builder receives the firmware revision that is checked.
				k.revision_query(sb, fw);
				Assert.Equal("C01 (stand-in)", fw.ToString());
			}
		}

		[Fact]
		public void RawIoShowsWhatTheCallsSetAndReadsFresh()
		{
			using (Ke24xx k = Open(13))
			{
				k.Configure_DC_VI(K._2VRange, 1e-3, 20, 0.75, K.AutoRange, K.FastSpeed);
				Assert.Equal("0.001", Query(k, "SENS:CURR:PROT?"));
				k.WriteInstrData("OUTP ON");
				// Only the first 17 characters are compared: 0.75 V, 0.75 mA and 1000 ohms.
				Assert.Equal("0.75,0.00075,1000", Query(k, "READ?").Substring(0, 17));
				StringBuilder sb = new StringBuilder(16);
				int n;
				// After READ? has been consumed nothing is pending, so a raw read throws; only the
				// error code is checked.
				ExternalException e = Assert.Throws<ExternalException>(() => k.ReadInstrData(16, sb, out n));
				Assert.Equal(unchecked((int)0xBFFF0015), e.ErrorCode);
			}
		}
	}
}
