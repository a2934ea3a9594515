/*
 * STAND-IN, not the instrument maker's driver: KE622X_32.dll for the wrapper
 * Dalsatec.IVI.NET.KE622X, a current source with a nanovoltmeter behind it. It drives the plain
 * simulated instrument of common.c: a 1 kOhm load across the output, whose voltage the
 * simulated nanovoltmeter reads. No instrument or bus is reached. Written from what the
 * wrapper calls, not from the maker's code.
 */
#define PREFIX KE622X
#define IVI 1

/* The attribute ids of KE622XProperties. */
enum {
	RangeCheck = 1050002, QueryInstrumentStatus = 1050003, Cache = 1050004, Simulate = 1050005,
	RecordCoercions = 1050006, InterchangeCheck = 1050021, SpecificDriverDescription = 1050514,
	SpecificDriverPrefix = 1050302, SpecificDriverVendor = 1050513,
	SpecificDriverMajorVersion = 1050503, SpecificDriverMinorVersion = 1050504,
	SpecificDriverRevision = 1050551, SpecificDriverClassSpecMajorVersion = 1050515,
	SpecificDriverClassSpecMinorVersion = 1050516, SupportedInstrumentModels = 1050327,
	SupportedClasses = 1050323, GroupCapabilities = 1050401, NumChannels = 1050203,
	InstrumentManufacturer = 1050511, InstrumentModel = 1050512, InstrumentFirmwareRevision = 1050510,
	PrimaryError = 1050101, SecondaryError = 1050102, ErrorElaboration = 1050103,
	LogicalName = 1050305, IoResourceDescriptor = 1050304, DriverSetup = 1050007,
	IoSessionType = 1050324, IoSession = 1050322, Function = 1250001, Range = 1250002,
	Resolution = 1150282, ResolutionAbsolute = 1250008, FreshReading = 1152930, LastReading = 1152718,
	TriggerInterval = 1150313, TriggerDelay = 1250005, TriggerSource = 1250004, SourceDelay = 1150286,
	ReadyForSoftwareTrigger = 1150316, TriggerClear = 1150315, TriggerCount = 1250304,
	SampleTrigger = 1250302, SampleCount = 1250301, MeasCompleteDest = 1250305,
	SampleInterval = 1250303, ArmTimer = 1150314, ArmSource = 1150308, ArmIlin = 1150310,
	ArmOutput = 1150293, ArmTlinkBypass = 1150309, ArmCount = 1150307, ArmOlin = 1150311,
	TrigCount = 1150287, TrigDelay = 1150288, TrigSource = 1150294, TrigTlinkBypass = 1150295,
	TrigDelayAutoEnabled = 1150289, TrigOutput = 1150292, TrigOlin = 1150291, TrigIlin = 1150290,
	ApertureTime = 1250321, ApertureTimeUnits = 1250322, PowerlineFreq = 1250333,
	FilterWindow = 1152884, FilterEnabled = 1150267, FilterType = 1150268, FilterCount = 1150265,
	FilterCountActual = 1150266, AdvancedFilterEnabled = 1150297, AdvancedFilterNtolerance = 1150296,
	MathEnabled = 1150272, MathFunction = 1150273, MxbMFactor = 1150277, MxbBOffset = 1150276,
	FreshMathResult = 1152931, LastMathResult = 1150270, BufStatisticsFormat = 1150255,
	BufElements = 1150312, BufTimestampForm = 1150503, BufClear = 1150302, BufFreeBytes = 1150303,
	BufInuseCount = 1150304, BufDataSource = 1150305, BufDataControl = 1150306,
	BufDataFormat = 1152762, BufSize = 1150502, ComplianceLimitOutputFailPattern = 1152860,
	ComplianceLimitFailCondition = 1152859, ComplianceLimitEnable = 1152858, Ttl4Mode = 1152784,
	DigitalOutputClear = 1150259, DigitalOutputLevelDefault = 1150260,
	DigitalOutputAutoEnabled = 1150258, SweepAbortOnComplianceEnabled = 1152916,
	SourceRangeMode = 1152918, SweepCount = 1152917, SweepAbort = 1152915,
	SourceCurrentCompliance = 1152906, SourceRampMode = 1152913, SourceCurrentSweepStop = 1152912,
	SourceCurrentSweepStart = 1152911, SourceCurrentRange = 1152910,
	SourceCurrentLevelImmediate = 1152909, SourceComplianceState = 1150335,
	SourceCurrentFilterEnabled = 1152908, SourceCurrentDelay = 1152907,
	ListDelayValuesTotal = 1152920, ListDelayValuesAppend = 1152892, ListDelayValues = 1152891,
	ListCurrentValues = 1152919, ListCurrentValuesTotal = 1152890, ListCurrentValuesAppend = 1152889,
	ListComplianceValuesTotal = 1152888, ListComplianceValuesAppend = 1152887,
	ListComplianceValues = 1152886, SourceInterlockTripped = 1150256,
	DeltaNanovoltmeterPresent = 1152872, DeltaHighCurrentVal = 1152870, DeltaLowCurrentVal = 1152871,
	DeltaDelay = 1152869, DeltaCount = 1152868, DcondNanovoltmeterPresent = 1152864,
	DcondDeltaCurrentVal = 1152863, DcondStartCurrentVal = 1152865, DcondStopCurrentVal = 1152867,
	DcondStepCurrentVal = 1152866, DcondDelay = 1152862, DcondCount = 1152861,
	DcondNanovoltmeterZeroVal = 1152929, PdeltaNanovoltmeterPresent = 1152922,
	PdeltaInterval = 1152921, PdeltaWidth = 1152898, PdeltaSrcDelay = 1152897,
	PdeltaSourceRange = 1152896, PdeltaLowCurrentVal = 1152895, PdeltaHighCurrentVal = 1152894,
	PdeltaCount = 1152893, ServiceRequestEnableRegister = 1150319, StatusByteRegister = 1150317,
	StandardEventRegister = 1150320, StandardEventEnableRegister = 1150321,
	ClearEventRegisters = 1150322, ResetEnableRegisters = 1150323,
	MeasurementEventEnableRegister = 1150325, MeasurementEventRegister = 1150326,
	MeasurementConditionRegister = 1150327, OperationEventEnableRegister = 1150333,
	OperationEventRegister = 1150328, OperationConditionRegister = 1150318,
	QuestionableEventEnableRegister = 1150329, QuestionableEventRegister = 1150334,
	QuestionableConditionRegister = 1150330, EnabledErrors = 1150261, DisabledErrors = 1150262,
	ErrorQueueClear = 1150331, ErrorQueueNext = 1150332, SourceShield = 1152914,
	CommunicationsType = 1152806, FrontPanelLockout = 1150281, Remote = 1152899, GotoLocal = 1152885,
	KeyPress = 1150299, SerialSendScpi = 1152904, SerialQuery = 1152903, SerialTerminator = 1152905,
	SerialPace = 1152902, SerialControl = 1152901, GpibAddress = 1152923, EthernetAddress = 1152924,
	EthernetMask = 1152925, EthernetGateway = 1152926, EthernetSave = 1152928, EthernetDhcp = 1152927,
	SysScpiVersion = 1150298, DisplayMessage = 1150264, DisplayMessageAttributes = 1152882,
	DisplayMessageText = 1152883, MessageEnabled = 1150275, DisplayEnabled = 1150263,
	InstrumentOptions = 1150269, PowerlineCycles = 1150278, KeyClickEnabled = 1152740,
	BeeperEnabled = 1150300, SetupRecallPreset = 1150284, PowerOnSetup = 1150280,
	SetupRecall = 1150283, SetupSave = 1150285, IdQueryResponse = 1150500,
};
/* Plain fields of the instrument that no attribute id names. */
enum {
	X_OUTPUT = 1, X_GEN, X_MODE, X_SRC_FUNC, X_STANDBY, X_PULSING, X_RAMP_POINTS, X_PG_SHAPE,
	X_PG_START0, X_PG_START1, X_PG_DELTA0, X_PG_DELTA1, X_PG_MODE, X_WFM, X_WFM_AMP, X_WFM_FREQ,
	X_WFM_OFFSET, X_WFM_DUTY, X_WFM_DURATION, X_PM_NAME, X_PM_PHASE, X_PM_CHANNEL, X_PM_ENABLED,
	X_ARB0, X_ARB1, X_ARB2, X_ARB3, X_ARB4, X_SRC_FILTER_TYPE, X_INTERLOCK, X_PD_PHASES,
	X_PRD_START, X_PRD_STOP, X_PRD_COUNT, X_PRD_LOW, X_PRD_MODE, X_DO_DELAY, X_TTL4_LEVEL,
	X_SW_GEN, X_MEAS_DELAY,
};
/* The KE622XConstants values that the stand-in acts on. */
enum {
	Immediate = 1, SoftwareTrig = 3, Interval = 10, AutoRangeOff = -2, AutoRangeOnce = -3,
	DcVolts = 1, DcCurrent = 3, AcCurrent = 4, _2WireRes = 5,
	Power = 501, PowerPeak = 502, Conductance = 503, Linear = 1, Log = 2,
	SourceBias = 1, SourceDc = 2, SourceRamp = 4, SourceCustom = 8, SourcePulsegen = 16,
	SourceStdWfm = 32, SourceArbWfm = 64, ImmediateOn = 1, ImmediateOff = 2, ImmediateStandby = 4,
	WfmSine = 1, WfmSquare, WfmTriangle, WfmRampUp, WfmRampDown, WfmDc, WfmArb0 = 1000,
	Delta = 1, DiffConductance = 2, PulsedDelta = 3, PulsedRampDelta = 4,
	FilterRepeating = 0, FilterMoving = 1, MathReciprocal = 1, MathMxb = 2, TimestampDelta = 1,
	ElementReading = 1, ElementTime = 2, ElementRnum = 8, ElementInCompliance = 16, ElementSource = 128,
	TestFailed = 0, TestPassed = 1, SweepAborted = 4,
};
#define LOAD 1000.0 /* ohms across the output terminals */
#define MAXI 0.105  /* amperes, the largest source level */

#include "common.c"

static const double trig_sources[] = {1, 2, 3, 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008, 1009, 1010, 1012, 1013, END};
static const double sample_triggers[] = {1, 2, 3, Interval, 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008, 1009, 1010, 1012, 1013, END};
static const double volt_ranges[] = {0.01, 0.1, 1, 10, 100, END};
static const double current_ranges[] = {2e-9, 20e-9, 200e-9, 2e-6, 20e-6, 200e-6, 2e-3, 20e-3, 100e-3, END};
static const double functions[] = {DcVolts, _2WireRes, Power, PowerPeak, Conductance, END};
static const double source_functions[] = {DcCurrent, AcCurrent, END};
static const double generators[] = {0, 1, 2, 4, 8, 16, 32, 64, END};
static const double waveforms[] = {1, 2, 3, 4, 5, 6, 1000, 1001, 1002, 1003, 1004, END};
static const double ramp_modes[] = {Linear, Log, 4, END};
static const double line_freqs[] = {50, 60, END};

static const Attr attrs[] = {
	IVI_ATTRS,
	{SpecificDriverDescription, 's', 'k', .sdef = "Stand-in driver of the KE622X current source"},
	{SpecificDriverPrefix, 's', 'k', .sdef = "KE622X"},
	{SupportedInstrumentModels, 's', 'k', .sdef = "6220,6221"},
	{NumChannels, 'i', 'k', .def = 1},
	{Function, 'i', 'v', .def = DcVolts, .list = functions},
	{Range, 'd', 'v', .sent = 1, .coerce = 1, .def = -1, .list = volt_ranges}, {Resolution, 'd', 'v', .def = 7.5, .lo = 3.5, .hi = 8.5},
	{ResolutionAbsolute, 'd', 'v', .def = 1e-6, .lo = 0, .hi = 1},
	{FreshReading, 'd', 'c'},
	{TriggerInterval, 'd', 'v', .def = 0.01, .lo = 0, .hi = 1e5},
	{TriggerDelay, 'd', 'v', .sent = 1, .lo = 0, .hi = 999999.999}, {TriggerSource, 'i', 'v', .def = Immediate, .list = trig_sources},
	{SourceDelay, 'd', 'v', .def = 0.001, .lo = 0, .hi = 999999.999},
	{TriggerCount, 'i', 'v', .sent = 1, .def = 1, .lo = 1, .hi = 65536},
	{SampleTrigger, 'i', 'v', .def = Immediate, .list = sample_triggers}, {SampleCount, 'i', 'v', .def = 1, .lo = 1, .hi = 65536},
	{MeasCompleteDest, 'i', 'v', .sent = 1, .list = tlinks}, {SampleInterval, 'd', 'v', .def = 0.01, .lo = 0, .hi = 1e5},
	{ArmTimer, 'd', 'v', .def = 0.1, .lo = 1e-3, .hi = 99999.999}, {ArmSource, 'i', 'v', .def = Immediate, .list = trig_sources},
	{ArmIlin, 'i', 'v', .def = 1, .lo = 1, .hi = 6}, {ArmOutput, 'i', 'v', .lo = 0, .hi = 8191},
	{ArmTlinkBypass, 'i', 'v', .def = 2, .lo = 1, .hi = 2}, {ArmCount, 'i', 'v', .sent = 1, .def = 1, .lo = 1, .hi = 2500},
	{ArmOlin, 'i', 'v', .def = 2, .lo = 1, .hi = 6}, {TrigCount, 'i', 'v', .sent = 1, .def = 1, .lo = 1, .hi = 65536},
	{TrigDelay, 'd', 'v', .sent = 1, .lo = 0, .hi = 999999.999}, {TrigSource, 'i', 'v', .def = Immediate, .list = trig_sources},
	{TrigTlinkBypass, 'i', 'v', .def = 2, .lo = 1, .hi = 2}, {TrigDelayAutoEnabled, 'b', 'v'},
	{TrigOutput, 'i', 'v', .lo = 0, .hi = 8191}, {TrigOlin, 'i', 'v', .def = 2, .lo = 1, .hi = 6},
	{TrigIlin, 'i', 'v', .def = 1, .lo = 1, .hi = 6},
	{ApertureTime, 'd', 'v', .def = 5, .lo = 1e-4, .hi = 60}, {ApertureTimeUnits, 'i', 'v', .def = 1, .lo = 0, .hi = 1},
	{PowerlineFreq, 'd', 'v', .def = 60, .list = line_freqs},
	{FilterWindow, 'd', 'v', .lo = 0, .hi = 10}, {FilterEnabled, 'b', 'v'},
	{FilterType, 'i', 'v', .def = FilterMoving, .lo = 0, .hi = 1}, {FilterCount, 'i', 'v', .def = 10, .lo = 1, .hi = 300},
	{AdvancedFilterEnabled, 'b', 'v'},
	{AdvancedFilterNtolerance, 'i', 'v', .def = 5, .lo = 0, .hi = 100},
	{MathEnabled, 'b', 'v'}, {MathFunction, 'i', 'v', .def = MathMxb, .lo = 1, .hi = 2},
	{MxbMFactor, 'd', 'v', .def = 1, .lo = -1e12, .hi = 1e12}, {MxbBOffset, 'd', 'v', .lo = -1e12, .hi = 1e12},
	{FreshMathResult, 'd', 'c'},
	{BufStatisticsFormat, 'i', 'v', .lo = 0, .hi = 4}, {BufElements, 'i', 'v', .def = 1, .lo = 0, .hi = 16383},
	{BufTimestampForm, 'i', 'v', .lo = 0, .hi = 1},
	{BufDataSource, 'i', 'v', .lo = 0, .hi = 1}, {BufDataControl, 'i', 'v', .lo = 0, .hi = 1},
	{BufDataFormat, 'i', 'v', .lo = 0, .hi = 3}, {BufSize, 'i', 'v', .def = 100, .lo = 1, .hi = 65536},
	{ComplianceLimitOutputFailPattern, 'i', 'v', .def = 15, .lo = 0, .hi = 15},
	{ComplianceLimitFailCondition, 'i', 'v', .lo = 0, .hi = 1}, {ComplianceLimitEnable, 'b', 'v'},
	{Ttl4Mode, 'i', 'v', .def = 1, .lo = 1, .hi = 2}, {DigitalOutputClear, 'b', 'a'},
	{DigitalOutputLevelDefault, 'i', 'v', .def = 15, .lo = 0, .hi = 15}, {DigitalOutputAutoEnabled, 'b', 'v'},
	{SweepAbortOnComplianceEnabled, 'b', 'v'}, {SourceRangeMode, 'i', 'v', .lo = 0, .hi = 2},
	{SweepCount, 'i', 'v', .sent = 1, .def = 1, .lo = 1, .hi = 9999}, {SweepAbort, 'b', 'a'},
	{SourceCurrentCompliance, 'd', 'v', .def = 10, .lo = 0.1, .hi = 105},
	{SourceRampMode, 'i', 'v', .def = Linear, .list = ramp_modes},
	{SourceCurrentSweepStop, 'd', 'v', .lo = -MAXI, .hi = MAXI}, {SourceCurrentSweepStart, 'd', 'v', .lo = -MAXI, .hi = MAXI},
	{SourceCurrentRange, 'd', 'v', .sent = 1, .coerce = 1, .def = 2e-3, .list = current_ranges},
	{SourceCurrentLevelImmediate, 'd', 'v', .lo = -MAXI, .hi = MAXI}, {SourceComplianceState, 'b', 'c'},
	{SourceCurrentFilterEnabled, 'b', 'v'}, {SourceCurrentDelay, 'd', 'v', .def = 0.001, .lo = 1e-3, .hi = 999999.999},
	{ListDelayValuesTotal, 'i', 'c'}, {ListDelayValuesAppend, 's', 'a'}, {ListDelayValues, 's', 'v'},
	{ListCurrentValues, 's', 'v'}, {ListCurrentValuesTotal, 'i', 'c'}, {ListCurrentValuesAppend, 's', 'a'},
	{ListComplianceValuesTotal, 'i', 'c'}, {ListComplianceValuesAppend, 's', 'a'}, {ListComplianceValues, 's', 'v'},
	{SourceInterlockTripped, 'b', 'c'}, {DeltaNanovoltmeterPresent, 'b', 'k', .def = 1},
	{DeltaHighCurrentVal, 'd', 'v', .def = 1e-5, .lo = -MAXI, .hi = MAXI}, {DeltaLowCurrentVal, 'd', 'v', .def = -1e-5, .lo = -MAXI, .hi = MAXI},
	{DeltaDelay, 'd', 'v', .def = 0.002, .lo = 0, .hi = 9999.999}, {DeltaCount, 'i', 'v', .sent = 1, .def = 1, .lo = 1, .hi = 65536},
	{DcondNanovoltmeterPresent, 'b', 'k', .def = 1}, {DcondDeltaCurrentVal, 'd', 'v', .def = 1e-6, .lo = 0, .hi = MAXI},
	{DcondStartCurrentVal, 'd', 'v', .def = -1e-5, .lo = -MAXI, .hi = MAXI}, {DcondStopCurrentVal, 'd', 'v', .def = 1e-5, .lo = -MAXI, .hi = MAXI},
	{DcondStepCurrentVal, 'd', 'v', .def = 1e-6, .lo = -MAXI, .hi = MAXI}, {DcondDelay, 'd', 'v', .def = 0.002, .lo = 0, .hi = 9999.999},
	{DcondCount, 'i', 'c'}, {DcondNanovoltmeterZeroVal, 'b', 'v'}, {PdeltaNanovoltmeterPresent, 'b', 'k', .def = 1},
	{PdeltaInterval, 'i', 'v', .def = 5, .lo = 5, .hi = 999999}, {PdeltaWidth, 'd', 'v', .def = 110e-6, .lo = 50e-6, .hi = 12e-3},
	{PdeltaSrcDelay, 'd', 'v', .def = 16e-6, .lo = 16e-6, .hi = 11.966e-3}, {PdeltaSourceRange, 'd', 'v', .lo = 0, .hi = 2},
	{PdeltaLowCurrentVal, 'd', 'v', .lo = -MAXI, .hi = MAXI}, {PdeltaHighCurrentVal, 'd', 'v', .def = 1e-3, .lo = -MAXI, .hi = MAXI},
	{PdeltaCount, 'i', 'v', .sent = 1, .def = 10, .lo = 1, .hi = 65536},
	{SourceShield, 'i', 'v', .lo = 0, .hi = 1},
	{CommunicationsType, 'i', 'v', .lo = 0, .hi = 2}, {FrontPanelLockout, 'b', 'v'}, {Remote, 'b', 'v', .def = 1},
	{GotoLocal, 'b', 'a'}, {KeyPress, 'i', 'a', .lo = 1, .hi = 40}, {SerialSendScpi, 's', 'a'}, {SerialQuery, 's', 'v'},
	{SerialTerminator, 'i', 'v', .def = 2, .lo = 1, .hi = 4}, {SerialPace, 'i', 'v', .lo = 0, .hi = 2},
	{SerialControl, 'i', 'v', .lo = 0, .hi = 2}, {GpibAddress, 'i', 'v', .def = 12, .lo = 0, .hi = 30},
	{EthernetAddress, 's', 'v'}, {EthernetMask, 's', 'v'}, {EthernetGateway, 's', 'v'}, {EthernetSave, 'b', 'a'},
	{EthernetDhcp, 'b', 'v', .def = 1}, {SysScpiVersion, 's', 'k', .sdef = "1999.0"},
	{DisplayMessage, 'b', 'v'}, {DisplayMessageAttributes, 'i', 'v', .lo = 0, .hi = 3}, {DisplayMessageText, 's', 'v'},
	{MessageEnabled, 'b', 'v'}, {DisplayEnabled, 'b', 'v', .def = 1}, {InstrumentOptions, 's', 'k', .sdef = ""},
	{PowerlineCycles, 'd', 'v', .def = 5, .lo = 0.01, .hi = 60}, {KeyClickEnabled, 'b', 'v', .def = 1},
	{BeeperEnabled, 'b', 'v', .def = 1},
	{X_OUTPUT, 'b', 'x'}, {X_GEN, 'i', 'x', .def = SourceDc, .list = generators, .name = "Generator"}, {X_MODE, 'i', 'x'},
	{X_SRC_FUNC, 'i', 'x', .def = DcCurrent, .list = source_functions, .name = "Function"},
	{X_STANDBY, 'i', 'x', .def = 1, .lo = 0, .hi = 3, .name = "Standby_Mode"},
	{X_PULSING, 'b', 'x'}, {X_RAMP_POINTS, 'i', 'x', .def = 11, .lo = 1, .hi = 65535, .name = "Step_Count"},
	{X_PG_SHAPE, 'i', 'x', .def = 1, .lo = 1, .hi = 2, .name = "Shape"},
	{X_PG_START0, 'd', 'x', .lo = -MAXI, .hi = MAXI, .name = "Start_Level_Phase_0"},
	{X_PG_START1, 'd', 'x', .lo = -MAXI, .hi = MAXI, .name = "Start_Level_Phase_1"},
	{X_PG_DELTA0, 'd', 'x'}, {X_PG_DELTA1, 'd', 'x'},
	{X_PG_MODE, 'i', 'x', .def = 1, .lo = 1, .hi = 2, .name = "Phase_Delta_Mode"},
	{X_WFM, 'i', 'x', .def = WfmSine, .list = waveforms, .name = "Waveform"},
	{X_WFM_AMP, 'd', 'x', .def = 1e-3, .lo = 2e-12, .hi = MAXI, .name = "Amplitude"},
	{X_WFM_FREQ, 'd', 'x', .def = 1000, .lo = 1e-3, .hi = 1e5, .name = "Frequency"},
	{X_WFM_OFFSET, 'd', 'x', .lo = -MAXI, .hi = MAXI, .name = "DC_Offset"},
	{X_WFM_DUTY, 'd', 'x', .def = 50, .lo = 0, .hi = 100, .name = "Duty_Cycle"},
	{X_WFM_DURATION, 'd', 'x', .sent = 1, .def = -1, .lo = 1e-4, .hi = 999999.999, .name = "Duration"},
	{X_PM_NAME, 's', 'x'}, {X_PM_PHASE, 'd', 'x', .lo = 0, .hi = 360, .name = "Phase_Mark_Degrees"},
	{X_PM_CHANNEL, 'i', 'x', .def = 1, .lo = 1, .hi = 6, .name = "Phase_Mark_Channel"},
	{X_PM_ENABLED, 'b', 'x'}, {X_ARB0, 's', 'x'}, {X_ARB1, 's', 'x'}, {X_ARB2, 's', 'x'}, {X_ARB3, 's', 'x'},
	{X_ARB4, 's', 'x'}, {X_SRC_FILTER_TYPE, 'i', 'x', .def = 1, .lo = 1, .hi = 2, .name = "Filter_Type"}, {X_INTERLOCK, 'b', 'x'},
	{X_PD_PHASES, 'i', 'x', .def = 3, .lo = 2, .hi = 3, .name = "Measurement_Phases"},
	{X_PRD_START, 'd', 'x', .lo = -MAXI, .hi = MAXI, .name = "Start_Current_Level"},
	{X_PRD_STOP, 'd', 'x', .lo = -MAXI, .hi = MAXI, .name = "Stop_Current_Level"},
	{X_PRD_COUNT, 'i', 'x', .def = 1, .lo = 1, .hi = 65535, .name = "Step_Count"},
	{X_PRD_LOW, 'd', 'x', .lo = -MAXI, .hi = MAXI, .name = "Current_Level_Low"},
	{X_PRD_MODE, 'i', 'x', .def = Linear, .lo = 1, .hi = 2, .name = "RampMode"},
	{X_DO_DELAY, 'd', 'x', .lo = 0, .hi = 60, .name = "Time_Delay"}, {X_TTL4_LEVEL, 'b', 'x'},
	{X_SW_GEN, 'i', 'x', .list = generators, .name = "Generator"},
	{X_MEAS_DELAY, 'd', 'x', .lo = 0, .hi = 11.966e-3, .name = "Measurement_Delay"},
};

/* A list attribute holds its values as comma-separated text. */
static int list_get(Dev *d, int id, double *x, int max)
{
	int n = 0;
	for (const char *p = GS(d, id); *p && n < max; p += strcspn(p, ","), p += *p == ',') x[n++] = atof(p);
	return n;
}
static int list_put(Sess *s, int id, int n, const double *x, double lo, double hi)
{
	if (n < 1 || n > 65536 || !x) return fail(s, IVI_ERROR_INVALID_VALUE, "%d values", n);
	for (int i = 0; i < n && s->opt[0]; i++)
		if (x[i] < lo || x[i] > hi) return fail(s, IVI_ERROR_INVALID_VALUE, "value %d is %g, accepted %g to %g", i, x[i], lo, hi);
	char *text = malloc(n * 24 + 1), *p = text;
	*p = 0;
	for (int i = 0; i < n; i++) p += sprintf(p, "%s%.10g", i ? "," : "", x[i]);
	puts_(s->d, id, text);
	free(text);
	return 0;
}

/* The k-th of n levels from start to stop, evenly or logarithmically spaced. */
static double ramp(double start, double stop, int n, int k, int mode)
{
	if (n < 2) return start;
	return mode == Log ? start * pow(stop / start, (double)k / (n - 1)) : start + (stop - start) * k / (n - 1);
}

/* The source current of sample i at time t, and the compliance that holds for it. */
static double source_at(Dev *d, int i, double t, double *comp)
{
	static double x[NRD];
	*comp = G(d, SourceCurrentCompliance);
	int gen = (int)G(d, X_GEN), n;
	switch (gen) {
	case SourceRamp:
		n = (int)G(d, X_RAMP_POINTS);
		return ramp(G(d, SourceCurrentSweepStart), G(d, SourceCurrentSweepStop), n, i % n, (int)G(d, SourceRampMode));
	case SourceCustom:
		if ((n = list_get(d, ListComplianceValues, x, NRD))) *comp = x[i % n];
		n = list_get(d, ListCurrentValues, x, NRD);
		return n ? x[i % n] : 0;
	case SourcePulsegen: {
		int ph = i % 2, m = i / 2;
		double start = G(d, ph ? X_PG_START1 : X_PG_START0), delta = G(d, ph ? X_PG_DELTA1 : X_PG_DELTA0);
		return G(d, X_PG_MODE) == Log ? start * pow(delta, m) : start + m * delta;
	}
	case SourceStdWfm: case SourceArbWfm: {
		double f = G(d, X_WFM_FREQ) * t, ph = f - floor(f), w;
		int wfm = (int)G(d, X_WFM);
		switch (wfm) {
		case WfmSine: w = sin(2 * M_PI * f); break;
		case WfmSquare: w = ph * 100 < G(d, X_WFM_DUTY) ? 1 : -1; break;
		case WfmTriangle: w = ph < 0.5 ? 4 * ph - 1 : 3 - 4 * ph; break;
		case WfmRampUp: w = 2 * ph - 1; break;
		case WfmRampDown: w = 1 - 2 * ph; break;
		case WfmDc: w = 1; break;
		default: n = list_get(d, X_ARB0 + wfm - WfmArb0, x, NRD); w = n ? x[(int)(ph * n)] : 0;
		}
		return G(d, X_WFM_OFFSET) + G(d, X_WFM_AMP) * w;
	}
	}
	return G(d, SourceCurrentLevelImmediate);
}

/* The voltage that current i drives through the load, clamped at the compliance. */
static double volts(double i, double comp, int *flags)
{
	double v = i * LOAD;
	if (fabs(v) > comp) { v = copysign(comp, v); *flags |= F_COMPLIANCE; }
	return v;
}

/* What the nanovoltmeter reads for sample k: nothing with the output off. */
static double raw(Dev *d, int k, double *cur, int *flags)
{
	double comp, i = source_at(d, k, k * G(d, SampleInterval), &comp);
	if (!G(d, X_OUTPUT)) i = 0;
	double v = volts(i, comp, flags);
	*cur = i;
	switch ((int)G(d, Function)) {
	case _2WireRes: return i ? v / i : OVER_RANGE;
	case Power: case PowerPeak: return v * i;
	case Conductance: return v ? i / v : OVER_RANGE;
	}
	return v;
}

/* The smallest range that holds the voltage across the load now. */
static double present_range(Dev *d)
{
	int f = 0, k = 0;
	double comp, i = source_at(d, 0, 0, &comp), v = G(d, X_OUTPUT) ? fabs(volts(i, comp, &f)) : 0;
	while (volt_ranges[k + 1] != END && v > volt_ranges[k]) k++;
	return volt_ranges[k];
}

/* Range check and math on one reading. */
static double post(Dev *d, double x, int *flags)
{
	double r = G(d, Range);
	if (fabs(x) >= OVER_RANGE || (r > 0 && G(d, Function) == DcVolts && fabs(x) > r)) { *flags |= F_OVERFLOW; return OVER_RANGE; }
	if (G(d, MathEnabled)) x = G(d, MathFunction) == MathReciprocal ? (x ? 1 / x : OVER_RANGE) : G(d, MxbMFactor) * x + G(d, MxbBOffset);
	return x;
}

/* Reading i of the normal mode: filtered samples, then range and math. */
static double reading(Dev *d, int i, double *cur, int *flags)
{
	int c = G(d, FilterEnabled) ? (int)G(d, FilterCount) : 1, n = 0;
	double sum = 0;
	for (int j = 0; j < c; j++) {
		int k = G(d, FilterType) == FilterRepeating ? i * c + j : i - j;
		if (k < 0) break;
		sum += raw(d, k, cur, flags);
		n++;
	}
	return post(d, sum / n, flags);
}

static void acquire622x(Sess *s, Dev *d)
{
	int mode = (int)G(d, X_MODE), n, f;
	double comp = G(d, SourceCurrentCompliance), cur = 0;
	n = mode == Delta ? (int)G(d, DeltaCount) : mode == PulsedDelta ? (int)G(d, PdeltaCount)
		: mode == PulsedRampDelta ? (int)G(d, X_PRD_COUNT)
		: mode == DiffConductance ? step_count(G(d, DcondStartCurrentVal), G(d, DcondStopCurrentVal), G(d, DcondStepCurrentVal))
		: point_count(d);
	(void)s;
	for (int i = 0; i < n && i < NRD; i++) {
		double x, *r = d->rd[i], hi, lo, dlt;
		f = 0;
		switch (mode) {
		case Delta:
			hi = G(d, DeltaHighCurrentVal), lo = G(d, DeltaLowCurrentVal);
			x = post(d, (volts(hi, comp, &f) - volts(lo, comp, &f)) / 2, &f), cur = hi;
			break;
		case PulsedDelta:
			hi = G(d, PdeltaHighCurrentVal), lo = G(d, PdeltaLowCurrentVal);
			x = post(d, volts(hi, comp, &f) - volts(lo, comp, &f), &f), cur = hi;
			break;
		case PulsedRampDelta:
			cur = ramp(G(d, X_PRD_START), G(d, X_PRD_STOP), n, i, (int)G(d, X_PRD_MODE));
			x = post(d, volts(cur, comp, &f) - volts(G(d, X_PRD_LOW), comp, &f), &f);
			break;
		case DiffConductance:
			cur = G(d, DcondStartCurrentVal) + i * G(d, DcondStepCurrentVal), dlt = G(d, DcondDeltaCurrentVal);
			hi = volts(cur + dlt, comp, &f) - volts(cur - dlt, comp, &f);
			x = post(d, hi ? 2 * dlt / hi : OVER_RANGE, &f);
			break;
		default:
			x = reading(d, i, &cur, &f);
		}
		r[0] = x, r[1] = i * G(d, SampleInterval), r[2] = cur, r[3] = f;
		d->nrd = i + 1;
	}
}

static int special622x(Sess *s, const Attr *a, int set, Val *v)
{
	Dev *d = s->d;
	int st, f = 0, id = a->id;
	double cur, x[NRD];
	static char text[64];
	if (ivi_special(s, a, set, v, &st)) return st;
	switch (id) {
	case FreshReading: case FreshMathResult: v->d = reading(d, 0, &cur, &f); break;
	case SourceComplianceState: x[0] = source_at(d, 0, 0, &cur); volts(G(d, X_OUTPUT) ? x[0] : 0, cur, &f); v->d = f; break;
	case SourceInterlockTripped: v->d = 0; break; /* the simulated fixture keeps the interlock closed */
	case DcondCount: v->d = step_count(G(d, DcondStartCurrentVal), G(d, DcondStopCurrentVal), G(d, DcondStepCurrentVal)); break;
	case ListCurrentValuesTotal: case ListComplianceValuesTotal: case ListDelayValuesTotal:
		v->d = list_get(d, id == ListCurrentValuesTotal ? ListCurrentValues : id == ListComplianceValuesTotal ? ListComplianceValues : ListDelayValues, x, NRD);
		break;
	case ListCurrentValuesAppend: case ListComplianceValuesAppend: case ListDelayValuesAppend: {
		int list = id == ListCurrentValuesAppend ? ListCurrentValues : id == ListComplianceValuesAppend ? ListComplianceValues : ListDelayValues;
		char *joined = malloc(strlen(GS(d, list)) + strlen(v->s) + 2);
		sprintf(joined, "%s%s%s", GS(d, list), *GS(d, list) ? "," : "", v->s);
		puts_(d, list, joined);
		free(joined);
		break;
	}
	case SweepAbort: d->state = 0; d->reg[2][1] |= SweepAborted; break;
	case DigitalOutputClear: put(d, DigitalOutputLevelDefault, 15); break;
	case GotoLocal: put(d, Remote, 0); break;
	case SerialSendScpi: scpi(d, v->s); break;
	case KeyPress: case EthernetSave: break;
	default: snprintf(text, sizeof text, "%d", id); return fail(s, IVI_ERROR_INVALID_ATTRIBUTE, "%s", text);
	}
	return 0;
}

static unsigned events622x(Dev *d)
{
	int f = 0;
	for (int i = 0; i < d->nrd; i++) f |= (int)d->rd[i][3];
	return (d->neq ? 1 : 0) | (d->out[0] ? 2 : 0) | (d->state == 2 ? 4 | 65536 : 0) | (d->state == 1 ? 8192 : 32768)
		| (d->state == 2 && d->nrd ? 1048576 : 0) | (d->nbuf ? 4194304 : 0)
		| (d->nbuf >= (int)G(d, BufSize) ? 8388608 : 0) | (f & F_COMPLIANCE ? 67108864 : 0) | (f & F_OVERFLOW ? 2097152 : 0)
		| (d->reg[2][1] & SweepAborted ? 131072 : 0);
}

/* READ? and FETC? of the current source and of the nanovoltmeter: a fresh reading. */
static int command622x(Dev *d, const char *hdr, const char *arg, char *ans)
{
	int f = 0;
	double cur;
	(void)arg;
	if (strcmp(hdr, "READ?") && strcmp(hdr, "FETC?") && strcmp(hdr, "SENS:DATA:FRES?")) return 0;
	if (d->idn != M.idn) d = d->remote; /* the nanovoltmeter reads the source's load */
	sprintf(ans, "%.10g", reading(d, 0, &cur, &f));
	return 1;
}

/* Every source configuration leaves the delta modes. */
#define SOURCE(f, range, comp, standby) {X_MODE, 0}, {X_SRC_FUNC, f}, {SourceCurrentRange, range}, {SourceCurrentCompliance, comp}, {X_STANDBY, standby}

API int KE622X_ConfigureSourceBias(intptr_t h, int f, double range, double level, double comp, int standby)
{
	SESSION(h);
	return SETS(s, SOURCE(f, range, comp, standby), {SourceCurrentLevelImmediate, level});
}
API int KE622X_ConfigureSourceDC(intptr_t h, int f, double range, double level, unsigned short pulsing, double comp, int standby)
{
	SESSION(h);
	return SETS(s, SOURCE(f, range, comp, standby), {SourceCurrentLevelImmediate, level}, {X_PULSING, pulsing});
}
static int source_ramp(Sess *s, double range, int mode, double start, double stop, int n, double comp)
{
	if (mode == Log && (start * stop <= 0)) return fail(s, IVI_ERROR_INVALID_VALUE, "a log ramp needs start and stop of one sign, not %g and %g", start, stop);
	return SETS(s, {X_MODE, 0}, {SourceCurrentRange, range}, {SourceRampMode, mode}, {SourceCurrentSweepStart, start},
		{SourceCurrentSweepStop, stop}, {X_RAMP_POINTS, n}, {SourceCurrentCompliance, comp});
}
API int KE622X_ConfigureSourceRamp(intptr_t h, int f, double range, int mode, double start, double stop, int n,
	unsigned short pulsing, double comp, int standby)
{
	SESSION(h);
	keep(s);
	int st = SETS(s, {X_SRC_FUNC, f}, {X_PULSING, pulsing}, {X_STANDBY, standby});
	return done(s, st < 0 ? st : source_ramp(s, range, mode, start, stop, n, comp));
}
API int KE622X_ConfigureRampSweep(intptr_t h, double range, int mode, double start, double stop, int n, double comp, double width, int cycles)
{
	SESSION(h);
	keep(s);
	int st = SETS(s, {SourceCurrentDelay, width}, {SweepCount, cycles});
	return done(s, st < 0 ? st : source_ramp(s, range, mode, start, stop, n, comp));
}
API int KE622X_ConfigureSourceCustom(intptr_t h, int f, double range, int n, double *levels, unsigned short pulsing, double comp, int standby)
{
	SESSION(h);
	keep(s);
	int st = SETS(s, SOURCE(f, range, comp, standby), {X_PULSING, pulsing});
	if (st >= 0) st = list_put(s, ListCurrentValues, n, levels, -MAXI, MAXI);
	if (st >= 0) puts_(d, ListComplianceValues, "");
	return done(s, st);
}
API int KE622X_ConfigureSourceCustomEx(intptr_t h, int f, double range, int n, double *levels, int nc, double *comps,
	unsigned short pulsing, int standby)
{
	SESSION(h);
	keep(s);
	int st = SETS(s, {X_MODE, 0}, {X_SRC_FUNC, f}, {SourceCurrentRange, range}, {X_STANDBY, standby}, {X_PULSING, pulsing});
	if (st >= 0) st = list_put(s, ListCurrentValues, n, levels, -MAXI, MAXI);
	if (st >= 0) st = list_put(s, ListComplianceValues, nc, comps, 0.1, 105);
	return done(s, st);
}
API int KE622X_ConfigureCustomSweep(intptr_t h, double range, int n, double *levels, double *comps, double *widths, int cycles)
{
	SESSION(h);
	keep(s);
	int st = SETS(s, {X_MODE, 0}, {SourceCurrentRange, range}, {SweepCount, cycles});
	if (st >= 0) st = list_put(s, ListCurrentValues, n, levels, -MAXI, MAXI);
	if (st >= 0) st = list_put(s, ListComplianceValues, n, comps, 0.1, 105);
	if (st >= 0) st = list_put(s, ListDelayValues, n, widths, 1e-3, 999999.999);
	return done(s, st);
}
API int KE622X_ConfigureSourceStepWidths(intptr_t h, int gen, int n, double *widths)
{
	SESSION(h);
	keep(s);
	int st = SETS(s, {X_SW_GEN, gen});
	return done(s, st < 0 ? st : list_put(s, ListDelayValues, n, widths, 1e-3, 999999.999));
}
API int KE622X_ConfigureSourcePulseGenerator(intptr_t h, int f, double range, int shape, double start0, double start1,
	double delta0, double delta1, int mode, double comp, int standby)
{
	SESSION(h);
	/* Linear steps are currents, log steps positive factors; the start levels are the currents checked. */
	if (s->opt[0] && (mode == Log ? fmin(delta0, delta1) <= 0 : fmax(fabs(delta0), fabs(delta1)) > MAXI))
		return fail(s, IVI_ERROR_INVALID_VALUE, "Delta_Phase_0 %g and Delta_Phase_1 %g, accepted %s", delta0, delta1,
			mode == Log ? "factors above 0" : "-0.105 to 0.105");
	return SETS(s, SOURCE(f, range, comp, standby), {X_PG_SHAPE, shape}, {X_PG_START0, start0}, {X_PG_START1, start1},
		{X_PG_DELTA0, delta0}, {X_PG_DELTA1, delta1}, {X_PG_MODE, mode});
}
API int KE622X_ConfigureSourceStdWaveform(intptr_t h, int wfm, double amp, double freq, double offset, double duty,
	double range, double comp, double duration, double phase, int channel)
{
	SESSION(h);
	return SETS(s, {X_MODE, 0}, {X_WFM, wfm}, {X_WFM_AMP, amp}, {X_WFM_FREQ, freq}, {X_WFM_OFFSET, offset}, {X_WFM_DUTY, duty},
		{SourceCurrentRange, range}, {SourceCurrentCompliance, comp}, {X_WFM_DURATION, duration}, {X_PM_PHASE, phase}, {X_PM_CHANNEL, channel});
}
API int KE622X_ConfigureSourceArbWaveform(intptr_t h, int n, double *levels, double amp, double freq, double offset,
	double range, double comp, double duration, double phase, int channel)
{
	SESSION(h);
	keep(s);
	int st = list_put(s, X_ARB0, n, levels, -1, 1);
	return done(s, st < 0 ? st : SETS(s, {X_MODE, 0}, {X_WFM, WfmArb0}, {X_WFM_AMP, amp}, {X_WFM_FREQ, freq}, {X_WFM_OFFSET, offset},
		{SourceCurrentRange, range}, {SourceCurrentCompliance, comp}, {X_WFM_DURATION, duration}, {X_PM_PHASE, phase}, {X_PM_CHANNEL, channel}));
}
API int KE622X_ConfigurePhaseMark(intptr_t h, const char *name, int channel, double phase, unsigned short on)
{
	SESSION(h);
	int st = SETS(s, {X_PM_CHANNEL, channel}, {X_PM_PHASE, phase}, {X_PM_ENABLED, on});
	if (st >= 0) puts_(d, X_PM_NAME, name);
	return st;
}
/* Copies the arbitrary waveform of one slot (WfmArb0 to WfmArb4) into another. */
API int KE622X_SaveArbWaveform(intptr_t h, int from, int to)
{
	SESSION(h);
	if (from < WfmArb0 || from > WfmArb0 + 4 || to <= WfmArb0 || to > WfmArb0 + 4)
		return fail(s, IVI_ERROR_INVALID_VALUE, "from %d to %d, slots are %d to %d", from, to, WfmArb0, WfmArb0 + 4);
	if (!*GS(d, X_ARB0 + from - WfmArb0)) return fail(s, IVI_ERROR_INVALID_VALUE, "waveform slot %d is empty", from);
	puts_(d, X_ARB0 + to - WfmArb0, GS(d, X_ARB0 + from - WfmArb0));
	return 0;
}

API int KE622X_ConfigureDeltaMode(intptr_t h, double hi, double lo, double comp, double delay, int n, double range, double nplc)
{
	SESSION(h);
	return SETS(s, {X_MODE, Delta}, {DeltaHighCurrentVal, hi}, {DeltaLowCurrentVal, lo}, {SourceCurrentCompliance, comp},
		{DeltaDelay, delay}, {DeltaCount, n}, {Range, range}, {ApertureTime, nplc}, {ApertureTimeUnits, 1});
}
API int KE622X_ConfigureDiffConductance(intptr_t h, double start, double stop, double step, double delta, double comp,
	double delay, double range, double nplc)
{
	SESSION(h);
	if (!step_count(start, stop, step)) return fail(s, IVI_ERROR_INVALID_VALUE, "step %g can't go from %g to %g", step, start, stop);
	return SETS(s, {X_MODE, DiffConductance}, {DcondStartCurrentVal, start}, {DcondStopCurrentVal, stop}, {DcondStepCurrentVal, step},
		{DcondDeltaCurrentVal, delta}, {SourceCurrentCompliance, comp}, {DcondDelay, delay}, {Range, range},
		{ApertureTime, nplc}, {ApertureTimeUnits, 1});
}
API int KE622X_ConfigurePulsedDelta(intptr_t h, double hi, double lo, double comp, double width, int n, int interval,
	double srange, double mdelay, int phases, double range)
{
	SESSION(h);
	return SETS(s, {X_MODE, PulsedDelta}, {PdeltaHighCurrentVal, hi}, {PdeltaLowCurrentVal, lo}, {SourceCurrentCompliance, comp},
		{PdeltaWidth, width}, {PdeltaCount, n}, {PdeltaInterval, interval}, {PdeltaSourceRange, srange},
		{X_MEAS_DELAY, mdelay}, {X_PD_PHASES, phases}, {Range, range});
}
API int KE622X_ConfigurePulsedRampDelta(intptr_t h, double start, double stop, int n, double lo, int mode, double comp,
	double width, double interval, double srange, double mdelay, int phases, double range)
{
	SESSION(h);
	if (mode == Log && start * stop <= 0) return fail(s, IVI_ERROR_INVALID_VALUE, "a log ramp needs start and stop of one sign, not %g and %g", start, stop);
	double plc = interval * G(d, PowerlineFreq), cycles = fmax(5, round(plc)); /* kept in whole line cycles */
	int st = SETS(s, {X_MODE, PulsedRampDelta}, {X_PRD_START, start}, {X_PRD_STOP, stop}, {X_PRD_COUNT, n}, {X_PRD_LOW, lo},
		{X_PRD_MODE, mode}, {SourceCurrentCompliance, comp}, {PdeltaWidth, width}, {PdeltaInterval, cycles},
		{PdeltaSourceRange, srange}, {X_MEAS_DELAY, mdelay}, {X_PD_PHASES, phases}, {Range, range});
	if (st >= 0 && fabs(cycles - plc) > 1e-9) coerced(s, attr(PdeltaInterval), plc, cycles);
	return st;
}

API int KE622X_ConfigureMeasurement(intptr_t h, int f, double range, double res)
{
	SESSION(h);
	/* AutoRangeOnce takes the range that holds the present reading, AutoRangeOff keeps the present one; both hold it. */
	if (range == AutoRangeOnce || range == AutoRangeOff)
		range = range == AutoRangeOff && G(d, Range) > 0 ? G(d, Range) : present_range(d);
	return SETS(s, {Function, f}, {Range, range}, {ResolutionAbsolute, res});
}
API int KE622X_ConfigureSourceInterlock(intptr_t h, unsigned short on) { SESSION(h); return SETS(s, {X_INTERLOCK, on}); }
API int KE622X_ConfigureSourceFilter(intptr_t h, int type, unsigned short on)
{
	SESSION(h);
	return SETS(s, {X_SRC_FILTER_TYPE, type}, {SourceCurrentFilterEnabled, on});
}
API int KE622X_ConfigureSourceTrigger(intptr_t h, int src, double delay) { SESSION(h); return SETS(s, {TrigSource, src}, {TrigDelay, delay}); }
API int KE622X_ConfigureMeasurementTrigger(intptr_t h, int src, double delay) { SESSION(h); return SETS(s, {TriggerSource, src}, {TriggerDelay, delay}); }
API int KE622X_ConfigureFilter(intptr_t h, int type, int count, double window, unsigned short on)
{
	SESSION(h);
	return SETS(s, {FilterType, type}, {FilterCount, count}, {FilterWindow, window}, {FilterEnabled, on});
}
API int KE622X_ConfigureDO(intptr_t h, int level, double delay, int mode, unsigned short ttl4)
{
	SESSION(h);
	return SETS(s, {DigitalOutputLevelDefault, level}, {X_DO_DELAY, delay}, {Ttl4Mode, mode}, {X_TTL4_LEVEL, ttl4});
}
API int KE622X_ConfigureComplianceTest(intptr_t h, int cond, unsigned short on)
{
	SESSION(h);
	return SETS(s, {ComplianceLimitFailCondition, cond}, {ComplianceLimitEnable, on});
}
API int KE622X_ConfigureComplianceTestOutput(intptr_t h, int pattern) { SESSION(h); return SETS(s, {ComplianceLimitOutputFailPattern, pattern}); }

/* Test 1 fails when a reading was in compliance (condition In) or none was (condition Out). */
API int KE622X_FetchTestStatus(intptr_t h, int index, int *status)
{
	SESSION(h);
	if (index != 1) return fail(s, IVI_ERROR_INVALID_VALUE, "test %d, the compliance test is 1", index);
	if (!G(d, ComplianceLimitEnable)) return fail(s, IVI_ERROR_INVALID_VALUE, "the compliance test is not enabled");
	if (!d->nrd) return fail(s, IVI_ERROR_NO_READINGS, "no readings to test");
	int in = 0;
	for (int i = 0; i < d->nrd; i++) in |= (int)d->rd[i][3] & F_COMPLIANCE;
	if (status) *status = (in != 0) == (G(d, ComplianceLimitFailCondition) == 0) ? TestFailed : TestPassed;
	return 0;
}

/* Generator drives the output; Output_Action turns it on, off or to standby, or leaves it. */
API int KE622X_EnableSource(intptr_t h, int gen, int action)
{
	SESSION(h);
	int st = enable_source(s, gen, action);
	if (st >= 0) put(d, X_MODE, 0);
	return st;
}
API int KE622X_EnableSRQEvents(intptr_t h, unsigned short on) { SESSION(h); d->srqon = on; return 0; }

/* Per buffered reading, the elements that format selects: reading, time, number, compliance, source. */
API int KE622X_FetchBufferData(intptr_t h, int format, int start, int count, int size, double *arr, int *n)
{
	SESSION(h);
	if (n) *n = 0;
	if (start < 0 || start >= d->nbuf || count < 1) return fail(s, IVI_ERROR_INVALID_VALUE, "start %d count %d, the buffer holds %d", start, count, d->nbuf);
	int k = 0, mask = format ? format : ElementReading, delta = G(d, BufTimestampForm) == TimestampDelta;
	for (int i = start; i < d->nbuf && i < start + count; i++) {
		double e[] = {d->buf[i][0], d->buf[i][1] - (delta && i ? d->buf[i - 1][1] : delta ? d->buf[i][1] : 0), i,
			(int)d->buf[i][3] & F_COMPLIANCE, d->buf[i][2]};
		int bits[] = {ElementReading, ElementTime, ElementRnum, ElementInCompliance, ElementSource};
		for (int j = 0; j < 5; j++)
			if ((mask & bits[j]) && k < size && arr) arr[k++] = e[j];
	}
	if (n) *n = k;
	return 0;
}

/* The nanovoltmeter behind the current source: an instrument of its own. */
static Dev *nanovoltmeter(Dev *d)
{
	if (!d->remote) {
		char name[120];
		snprintf(name, sizeof name, "%s/nanovoltmeter", d->name);
		d->remote = dev_new(name);
		d->remote->idn = "SIMULATED INSTRUMENTS,MODEL 2182A,0000004,D01 (stand-in)";
		d->remote->remote = d;
	}
	return d->remote;
}
API int KE622X_WriteInstrDataRemote(intptr_t h, const char *cmd) { SESSION(h); scpi(nanovoltmeter(d), cmd ? cmd : ""); return 0; }
API int KE622X_ReadInstrDataRemote(intptr_t h, int n, char *buf, int *nread) { SESSION(h); return scpi_read(s, nanovoltmeter(d), n, buf, nread); }

static const Model M = {
	"MODEL 622", "SIMULATED INSTRUMENTS,MODEL 6221,0000001,A01 (stand-in)",
	attrs, sizeof attrs / sizeof *attrs, NULL, command622x, special622x, acquire622x, events622x, 5,
};
