/*
 * Holds named numeric codes as public constants, with no methods and no instance state, so callers
 * read them as KE622XConstants.Name. The members fall into groups by name prefix, such as Baud,
 * SrqOn, Wfm, Tlink, Setup, Stats and Element, and a number only has meaning inside its own group:
 * 1 alone is Immediate, Calibrating, WfmSine, DcVolts and many more. Because they are const, each
 * value is copied into every assembly that uses it at compile time, so a number changed here
 * reaches those assemblies only after they are rebuilt.
 */
using System;
using System.Collections.Generic;

namespace Dalsatec.IVI.NET
{
    /// <summary>
    /// A plain non-static class holding only const members; consts are reached through the type
    /// name, so creating an instance adds nothing.
    /// </summary>
    public class KE622XConstants
    {
        public const Int32 Calibrating = 1;
        public const Int32 Immediate = 1;
        public const Int32 External = 2;
        public const Int32 Manual = 1007;
        public const Int32 PulseGeneratorShapePulse = 2;
        public const Int32 QuestionableEventSummary = 8;
        public const Int32 MaxCustomSize = 65536;
        public const Int32 Conductance = 503;
        public const Int32 FilterSettled = 256;
        /// <summary>
        /// AutoDelayOff is -2 and AutoDelayOn is -1, so a negative value alone does not tell on
        /// from off.
        /// </summary>
        public const Int32 AutoDelayOff = -2;
        public const Int32 WfmRampDown = 5;
        public const Int32 Tlink = 1008;
        public const Int32 OutputArb = 1;
        /// <summary>
        /// ImmediateOn, ImmediateOff and ImmediateStandby are 1, 2 and 4, while StandbyOff,
        /// StandbyLast and StandbyHighImpedance run 1, 2, 3 as plain counters and are not bits.
        /// </summary>
        public const Int32 ImmediateOn = 1;
        public const Int32 LowHigh = 1;
        public const Int32 InterlockAsserted = 2048;
        /// <summary>
        /// Each Baud constant is the bit rate itself rather than an index, from Baud300 = 300 up to
        /// Baud115200 = 115200.
        /// </summary>
        public const Int32 Baud9600 = 9600;
        /// <summary>
        /// MasterSummary and RequestForService share the value 64, and UserRequest,
        /// ReadingAvailable, WaitingArm, ElementStatus, SourceArbWfm and EventSourceActionComplete
        /// are 64 as well, so a 64 bit can only be read against the group it came from.
        /// </summary>
        public const Int32 MasterSummary = 64;
        public const Int32 TimestampDelta = 1;
        public const Int32 RtsIbfull = 1;
        /// <summary>
        /// Each SrqOn constant is a distinct power of two, from SrqOnErrorAvailable = 1 up to
        /// SrqOnLimit1Fail = 536870912 (2^29), so several can be ORed into one Int32 mask and
        /// tested with &amp;. For example, SrqOnErrorAvailable | SrqOnMessageAvailable is 3. This
        /// numbering does not follow the status codes of the same name: OperationComplete is 1 but
        /// SrqOnOperationComplete is 4.
        /// </summary>
        public const Int32 SrqOnUserRequest = 128;
        public const Int32 Baud2400 = 2400;
        public const Int32 Ready = 0;
        public const Int32 FormatAscii = 0;
        public const Int32 Baud57600 = 57600;
        public const Int32 Baud19200 = 19200;
        public const Int32 OperationEventSummary = 128;
        public const Int32 FilterTypeResponse = 2;
        public const Int32 Seconds = 0;
        public const Int32 SrqOnFilterSettled = 262144;
        public const Int32 Fast = 1;
        public const Int32 SoftwareTrig = 3;
        public const Int32 StatsSdev = 3;
        /// <summary>
        /// The Source codes are powers of two from SourceBias = 1 to SourceArbWfm = 64, and
        /// SourceNoAction = 0 is the empty mask. For example, SourceDc | SourceRamp is 6.
        /// </summary>
        public const Int32 SourceArbWfm = 64;
        public const Int32 AutoSyncEnabled = 65536;
        /// <summary>
        /// The Element codes are powers of two: 1 through 128, then ElementSense = 4096 and
        /// ElementCalc1 = 8192. ElementReading | ElementTime | ElementUnit gives 7.
        /// </summary>
        public const Int32 ElementRnum = 8;
        public const Int32 WfmSine = 1;
        public const Int32 OperationComplete = 1;
        public const Int32 SourceRamp = 4;
        public const Int32 Ttl4ModeEot = 1;
        public const Int32 SweepRangeAuto = 1;
        public const Int32 Bstest = 1012;
        public const Int32 ImmediateOff = 2;
        public const Int32 SrqOnCalibrationSummary = 512;
        public const Int32 FeedControlNext = 1;
        public const Int32 WaitingTrigger = 32;
        /// <summary>
        /// Enabling and disabling abort-on-compliance use two separate bits, 2^24 and 2^25, rather
        /// than one bit that is set or cleared; AutoSyncEnabled and AutoSyncDisabled follow the
        /// same pattern with 2^16 and 2^17.
        /// </summary>
        public const Int32 AbortOnComplianceEnabled = 16777216;
        /// <summary>
        /// WfmArbN is 1000 + N for N from 0 to 4, so WfmArb1 is 1001 and WfmArb4 is 1004. This
        /// keeps the arbitrary slots apart from the built-in shapes, which run from WfmSine = 1 to
        /// WfmDc = 6.
        /// </summary>
        public const Int32 WfmArb1 = 1001;
        public const Int32 FilterRepeating = 0;
        public const Int32 MathMxb = 2;
        public const Int32 SourceBias = 1;
        public const Int32 DeviceError = 8;
        public const Int32 SrqOnErrorAvailable = 1;
        public const Int32 AbortOnComplianceDisabled = 33554432;
        /// <summary>
        /// Setup0 to Setup4 number the slots 0 to 4, while SetupPreset = -1 and SetupReset = -2 sit
        /// below that range, so neither can be mistaken for a slot number.
        /// </summary>
        public const Int32 Setup4 = 4;
        public const Int32 WfmTriangle = 3;
        public const Int32 SrqOnSweepDone = 65536;
        public const Int32 Power = 501;
        public const Int32 ElementStatus = 64;
        public const Int32 SweepDone = 2;
        public const Int32 DcVolts = 1;
        public const Int32 QueryError = 4;
        public const Int32 EventSampleDelayComplete = 512;
        public const Int32 SrqOnWaveformStopped = 524288;
        public const Int32 Baud1200 = 1200;
        public const Int32 FormatSingle32 = 2;
        public const Int32 TestFailed = 0;
        public const Int32 PowerMeasurement = 8;
        public const Int32 WaitingArm = 64;
        public const Int32 SweepRangeBest = 0;
        public const Int32 SourceStdWfm = 32;
        public const Int32 FilterMoving = 1;
        public const Int32 SrqOnIdle = 32768;
        public const Int32 MathReciprocal = 1;
        public const Int32 In = 0;
        public const Int32 NotReady = 1;
        public const Int32 ElementTime = 2;
        public const Int32 PowerOn = 128;
        /// <summary>
        /// RateFast, RateMedium and RateSlow are the Double values -1, -2 and -3, and AutoRangeOn,
        /// AutoRangeOff and AutoRangeOnce reuse the same three numbers. Together with Infinite (-1)
        /// these are the only Double members. Small whole numbers are exact in Double, so comparing
        /// against them with == is exact.
        /// </summary>
        public const Double RateFast = -1.000000;
        public const Int32 BypassNever = 2;
        public const Int32 SrqOnPowerMeasurement = 2048;
        public const Int32 CommandWarning = 16384;
        public const Int32 StatsMax = 2;
        public const Int32 SrqOnPowerOn = 256;
        public const Int32 ElementSource = 128;
        public const Int32 Linear = 1;
        public const Int32 EventSourceActionComplete = 64;
        public const Int32 Model6221 = 1;
        public const Int32 RequestForService = 64;
        public const Int32 Baud4800 = 4800;
        public const Int32 SrqOnLimit1Fail = 536870912;
        public const Int32 SrqOnSweepAborted = 131072;
        public const Int32 UnitsVoltsDc = 1;
        public const Int32 InputOvervoltage = 8192;
        public const Int32 WfmArb4 = 1004;
        /// <summary>
        /// The leading underscore is there because a C# identifier cannot begin with a digit.
        /// </summary>
        public const Int32 _2WireRes = 5;
        public const Int32 DiffConductance = 2;
        public const Int32 AcCurrent = 4;
        public const Int32 PulsedDelta = 3;
        public const Int32 WfmDc = 6;
        public const Int32 WaveRangeFixed = 2;
        public const Int32 EventLoopExited = 4096;
        public const Int32 Positive = 0;
        public const Int32 SrqOnWaitingTrigger = 8192;
        public const Int32 OverTemperature = 4096;
        public const Int32 BufferFull = 512;
        public const Int32 Nstest = 1010;
        /// <summary>
        /// The Terminator codes run from 1 to 4 (Cr 1, Lf 2, Crlf 3, Lfcr 4), and none of them uses
        /// 0.
        /// </summary>
        public const Int32 TerminatorLf = 2;
        public const Int32 SrqOnCommandError = 64;
        public const Int32 WaveRangeBest = 0;
        public const Int32 PulseGeneratorIncrementLog = 2;
        public const Int32 BufferAvailable = 256;
        public const Int32 SrqOnMessageAvailable = 2;
        public const Int32 TimestampAbs = 0;
        public const Int32 SrqOnSourceInCompliance = 67108864;
        public const Int32 StandardEventSummary = 32;
        public const Int32 CommandError = 32;
        public const Int32 None = -1;
        public const Int32 LittleEndian = 1;
        public const Int32 WfmRampUp = 4;
        public const Double Infinite = -1.000000;
        public const Int32 ReadingAvailable = 64;
        public const Double AutoRangeOnce = -3.000000;
        /// <summary>
        /// TlinkN is 1000 + N for N from 1 to 6. Manual 1007, Tlink 1008, Pstest 1009, Nstest 1010,
        /// Bstest 1012 and Timer 1013 continue above them, with 1011 unused. Tlink4 and WfmArb4 are
        /// both 1004, another case where only the group tells the two apart.
        /// </summary>
        public const Int32 Tlink4 = 1004;
        public const Int32 CommEthernet = 2;
        public const Int32 Baud300 = 300;
        public const Int32 SourcePulsegen = 16;
        public const Int32 BypassOnce = 1;
        public const Int32 UserRequest = 64;
        public const Double AutoRangeOn = -1.000000;
        /// <summary>
        /// UnitsVoltsDc, UnitsOhms, UnitsWatts and UnitsSiemens are 1, 2, 4 and 8, so each one
        /// occupies its own bit.
        /// </summary>
        public const Int32 UnitsWatts = 4;
        public const Int32 StandbyLast = 2;
        public const Int32 SweepAborted = 4;
        public const Int32 SrqOnCalibrating = 4096;
        public const Int32 AutoSyncDisabled = 131072;
        public const Int32 ErrorAvailable = 4;
        /// <summary>
        /// The Event codes are powers of two (4, 64, 512, 2048, 4096), and EventNone = 0 is the
        /// empty mask, so ORing EventNone into any of them leaves the value unchanged.
        /// </summary>
        public const Int32 EventNone = 0;
        public const Int32 PowerLineCycles = 1;
        public const Int32 SrqOnReadingOverflow = 2097152;
        public const Int32 PulseGeneratorShapeStep = 1;
        public const Int32 StatsPk2pk = 4;
        public const Int32 Idle = 1024;
        public const Int32 ReadingOverflow = 128;
        public const Int32 UnitsOhms = 2;
        public const Int32 SrqOnDeviceError = 16;
        public const Int32 CalibrationSummary = 128;
        public const Int32 MeasurementEventSummary = 1;
        public const Int32 Model6220 = 0;
        public const Int32 SetupReset = -2;
        public const Double AutoRangeOff = -2.000000;
        public const Int32 ElementUnit = 4;
        public const Int32 TtlModeEot = 1;
        public const Int32 FormatSingle = 1;
        public const Int32 WaveformStopped = 128;
        public const Int32 StandbyOff = 1;
        public const Int32 OutputDisabled = 0;
        public const Int32 OutputFunc = 0;
        public const Int32 Tlink5 = 1005;
        public const Int32 ExecutionError = 16;
        public const Int32 SourceCustom = 8;
        public const Int32 Tlink6 = 1006;
        public const Int32 Tlink1 = 1001;
        public const Int32 List = 4;
        public const Int32 Tlink3 = 1003;
        public const Int32 Tlink2 = 1002;
        public const Int32 UnitsSiemens = 8;
        public const Int32 Slow = 0;
        public const Int32 FilterTypeLowpass = 1;
        public const Int32 TerminatorLfcr = 4;
        public const Int32 SrqOnReadingAvailable = 1048576;
        public const Int32 SourceDc = 2;
        public const Int32 Delta = 1;
        public const Int32 TestPassed = 1;
        public const Double RateMedium = -2.000000;
        public const Int32 StatsMin = 1;
        public const Int32 Xonxoff = 2;
        public const Int32 FeedControlNever = 0;
        public const Int32 PowerUnitsAverage = 1;
        public const Int32 SrqOnQueryError = 8;
        public const Int32 ElementCalc1 = 8192;
        public const Int32 Sweeping = 8;
        public const Int32 Pstest = 1009;
        public const Int32 ElementAveVoltage = 32;
        public const Int32 SourceInCompliance = 16384;
        /// <summary>
        /// FormatAscii through FormatDouble run 0 to 3 as plain choices, and byte order is a
        /// separate pair: BigEndian 0 and LittleEndian 1.
        /// </summary>
        public const Int32 FormatDouble = 3;
        /// <summary>
        /// The Stats codes are a contiguous range from 0 to 4, not flags. StatsMin | StatsMax gives
        /// 3, which is StatsSdev, so exactly one of them must be chosen at a time.
        /// </summary>
        public const Int32 StatsMean = 0;
        public const Int32 TerminalGuard = 1;
        public const Int32 SetupPreset = -1;
        public const Int32 Setup1 = 1;
        public const Int32 Setup0 = 0;
        public const Int32 Setup2 = 2;
        public const Int32 Baud600 = 600;
        public const Int32 DcCurrent = 3;
        public const Int32 Out = 1;
        public const Int32 ElementInCompliance = 16;
        public const Int32 TerminalOutputLow = 0;
        public const Int32 WfmSquare = 2;
        public const Int32 SweepRangeFixed = 2;
        public const Int32 PowerUnitsPeak = 2;
        public const Int32 AutoDelayOn = -1;
        public const Int32 PulseGeneratorIncrementLinear = 1;
        public const Int32 ImmediateStandby = 4;
        public const Int32 SrqOnExecutionError = 32;
        public const Int32 PowerPeak = 502;
        public const Int32 EventMeasurementComplete = 2048;
        public const Int32 StandbyHighImpedance = 3;
        public const Int32 EventLoopEntered = 4;
        public const Int32 Baud115200 = 115200;
        public const Int32 Timer = 1013;
        public const Int32 SrqOnBufferAvailable = 4194304;
        public const Int32 WfmArb3 = 1003;
        public const Int32 WfmArb2 = 1002;
        public const Int32 WfmArb0 = 1000;
        public const Int32 SrqOnWaitingArm = 16384;
        public const Int32 SrqOnInterlockAsserted = 33554432;
        public const Double RateSlow = -3.000000;
        public const Int32 Limit1Fail = 1;
        public const Int32 Baud38400 = 38400;
        public const Int32 BigEndian = 0;
        /// <summary>
        /// CommGpib, CommRs232 and CommEthernet are 0, 1 and 2, a plain sequence.
        /// </summary>
        public const Int32 CommGpib = 0;
        public const Int32 DefaultCount = -3;
        public const Int32 SrqOnOperationComplete = 4;
        public const Int32 RtsRfr = 2;
        public const Int32 TerminatorCrlf = 3;
        public const Int32 CommRs232 = 1;
        public const Int32 LowHighLow = 2;
        public const Int32 RtsOff = 0;
        public const Int32 OutputEnabled = 1;
        public const Int32 SrqOnBufferFull = 8388608;
        public const Int32 TerminatorCr = 1;
        public const Int32 Setup3 = 3;
        public const Int32 SrqOnOverTemperature = 268435456;
        public const Int32 MessageAvailable = 16;
        public const Int32 SrqOnCommandWarning = 1024;
        public const Int32 Interval = 10;
        public const Int32 ElementSense = 4096;
        public const Int32 ElementReading = 1;
        public const Int32 Negative = 1;
        /// <summary>
        /// MaxTimeInfinite is the Int32 value -1, while Infinite is the Double value -1; the two
        /// differ in type.
        /// </summary>
        public const Int32 MaxTimeInfinite = -1;
        /// <summary>
        /// Linear, Log and List are 1, 2 and 4. PulseGeneratorIncrementLinear and
        /// PulseGeneratorIncrementLog reuse 1 and 2 under their own prefix.
        /// </summary>
        public const Int32 Log = 2;
        public const Int32 SourceNoAction = 0;

    }
}
