/*
 * STAND-IN, not the instrument maker's driver: KE6485_32.dll for the wrapper
 * Dalsatec.IVI.NET2.KE6485, a picoammeter with a voltage source. It drives the plain simulated
 * instrument of common.c: a 1 GOhm load across the voltage source, whose current the
 * picoammeter reads. No instrument or bus is reached. Written from what the wrapper calls, not
 * from the maker's code.
 */
#define PREFIX KE6485
#define IVI 1
#define APERTURE_PER_FUNCTION 1

/* The attribute ids of KE6485Properties. */
enum {
	RangeCheck = 1050002, QueryInstrumentStatus = 1050003, Cache = 1050004, Simulate = 1050005,
	RecordCoercions = 1050006, InterchangeCheck = 1050021, SpecificDriverDescription = 1050514,
	SpecificDriverPrefix = 1050302, SpecificDriverLocator = 1050303, SpecificDriverVendor = 1050513,
	SpecificDriverMajorVersion = 1050503, SpecificDriverMinorVersion = 1050504,
	SpecificDriverRevision = 1050551, SpecificDriverClassSpecMajorVersion = 1050515,
	SpecificDriverClassSpecMinorVersion = 1050516, SupportedInstrumentModels = 1050327,
	SupportedClasses = 1050323, GroupCapabilities = 1050401, InstrumentManufacturer = 1050511,
	InstrumentModel = 1050512, InstrumentFirmwareRevision = 1050510, PrimaryError = 1050101,
	SecondaryError = 1050102, ErrorElaboration = 1050103, LogicalName = 1050305,
	IoResourceDescriptor = 1050304, DriverSetup = 1050007, IoSessionType = 1050324,
	IoSession = 1050322, Function = 1250001, Range = 1250002, AutoRangeUlimit = 1150093,
	AutoRangeLlimit = 1150094, ResolutionAbsolute = 1250008, TriggerInterval = 1150118,
	TriggerDelay = 1250005, TriggerSource = 1250004, TriggerSlope = 1250334, TriggerClear = 1150153,
	ReadyForSoftwareTrigger = 1150165, TriggerCount = 1250304, SampleTrigger = 1250302,
	SampleCount = 1250301, MeasCompleteDest = 1250305, SampleInterval = 1250303, ArmSource = 1150081,
	ArmCount = 1150082, ArmTimer = 1150083, ArmTlinkBypass = 1150084, ArmIlin = 1150085,
	ArmOlin = 1150086, ArmOutput = 1150087, TrigSource = 1150115, TrigCount = 1150117,
	TrigDelay = 1150116, TrigTlinkBypass = 1150090, TrigIlin = 1150088, TrigOlin = 1150089,
	TrigOutput = 1150091, TrigDelayAutoEnabled = 1150092, SourceDelay = 1150250,
	DcvGuardEnabled = 1150075, DcvExtFeedbackEnabled = 1150076, DciDampEnabled = 1150077,
	ResGuardEnabled = 1150078, AutoDischargeEnabled = 1150079, AutoDischargeLevel = 1150080,
	FilterEnabled = 1150017, FilterType = 1150018, FilterCount = 1150019, FilterCountActual = 1150225,
	MedianFilterEnabled = 1150103, MedianFilterRank = 1150104, RelativeEnabled = 1150020,
	RelativeReference = 1150025, MathEnabled = 1150027, MathFunction = 1150026, MxbMFactor = 1150028,
	MxbBOffset = 1150029, MathUnits = 1150216, PercentReference = 1150030, ClimitEnabled = 1150106,
	ClimitClear = 1150095, Limit1UpperOutputFailPattern = 1150097,
	Limit1LowerOutputFailPattern = 1150099, Limit2UpperOutputFailPattern = 1150098,
	Limit2LowerOutputFailPattern = 1150100, ClimitOutputPassPattern = 1150096,
	Limit1Enabled = 1150033, Limit2Enabled = 1150036, Limit1UpperValue = 1150034,
	Limit1LowerValue = 1150035, Limit1TestFail = 1150045, Limit2UpperValue = 1150037,
	Limit2LowerValue = 1150038, Limit2TestFail = 1150046, DigitalOutputLevel = 1150039,
	DigitalOutputAutoDelay = 1150040, DigitalOutputClear = 1150041,
	DigitalOutputAutoEnabled = 1150042, Ttl4Mode = 1150043, Ttl4BusyLevel = 1150044,
	BufSize = 1150007, BufFreeBytes = 1150055, BufInuseCount = 1150228, BufElements = 1150013,
	BufTimestampForm = 1150056, BufTimestampReset = 1150154, BufDataSource = 1150008,
	BufDataControl = 1150009, BufDataFormat = 1150010, BufByteOrder = 1150011, BufClear = 1150195,
	BufStatisticsFormat = 1150031, AutoZero = 1250332, ZerocheckEnabled = 1150047,
	ZerocorrectEnabled = 1150048, ZerocorrectAcquire = 1150049, ScpiVersion = 1150053,
	KeyPress = 1150054, DisplayEnabled = 1150015, MessageEnabled = 1150067, DisplayMessage = 1150068,
	FrontPanelLockout = 1150109, SetupSave = 1150051, SetupRecall = 1150052,
	SetupRecallPreset = 1150162, PowerOnSetup = 1150050, InstrumentOptions = 1150155,
	PowerlineFreq = 1250333, PowerlineFreqAutoEnabled = 1150159, ApertureTime = 1250321,
	ApertureTimeUnits = 1250322, ServiceRequestEnableRegister = 1150065, StatusByteRegister = 1150066,
	StandardEventRegister = 1150063, StandardEventEnableRegister = 1150064,
	ClearEventRegisters = 1150107, ResetEnableRegisters = 1150108,
	MeasurementEventEnableRegister = 1150002, MeasurementEventRegister = 1150057,
	MeasurementConditionRegister = 1150058, OperationEventEnableRegister = 1150003,
	OperationEventRegister = 1150059, OperationConditionRegister = 1150060,
	QuestionableEventEnableRegister = 1150004, QuestionableEventRegister = 1150061,
	QuestionableConditionRegister = 1150062, ErrorQueueClear = 1150069, ErrorQueueNext = 1150070,
	ErrorQueueAll = 1150071, ErrorCodeNext = 1150074, ErrorCodeAll = 1150072,
	ErrorQueueCount = 1150073, SourceInterlockFailed = 1150185, CalibrationLocked = 1150143,
	CalibrationCode = 1150145, CalibrationPointInitiate = 1150148, CalibrationConstants = 1150149,
	CalibrationSave = 1150146, CalibrationDate = 1150144, CalibrationDateDue = 1150152,
	CalibrationCount = 1150147, CalibrationVoltageOffsetCorrect = 1150150,
	CalibrationCurrentOffsetCorrect = 1150151, CalibrationSourceVoltsNegative = 1150168,
	CalibrationSourceVoltsNegativeValue = 1150169, CalibrationSourceVoltsZero = 1150170,
	CalibrationSourceVoltsZeroValue = 1150171, CalibrationSourceVoltsPositive = 1150172,
	CalibrationSourceVoltsPositiveValue = 1150167, CalibrationSourceConstants = 1150166,
	IdQueryResponse = 1150001, EnabledErrors = 1150160, DisabledErrors = 1150161,
	LastReading = 1150156, LastMathResult = 1150157, LastRelativeResult = 1150158,
	AdvancedFilterEnabled = 1150102, AdvancedFilterNtolerance = 1150101, Resolution = 1150105,
	DcvRange = 1150234, DcvRangeAutoEnabled = 1150245, DciRange = 1150235,
	DciRangeAutoEnabled = 1150246, ResRange = 1150236, ResRangeAutoEnabled = 1150247,
	ChargeRange = 1150230, ChargeRangeAutoEnabled = 1150233, DcvApertureTime = 1150237,
	DciApertureTime = 1150231, ResApertureTime = 1150238, ChargeApertureTime = 1150226,
	PowerlineCycles = 1150248, DcvAutoRangeUlimit = 1150239, DciAutoRangeUlimit = 1150240,
	ResAutoRangeUlimit = 1150241, ChargeAutoRangeUlimit = 1150232, DcvAutoRangeLlimit = 1150242,
	DciAutoRangeLlimit = 1150243, ResAutoRangeLlimit = 1150244, ChargeAutoRangeLlimit = 1150227,
	ChargeAutoRangeLimitGroup = 1150229, RelativeDataSource = 1150249,
};
/* Plain fields of the instrument that no attribute id names. */
enum {
	X_OUTPUT = 1, X_GEN, X_SRC_FUNC, X_SRC_RANGE, X_SRC_LEVEL, X_BIAS_LEVEL, X_SRC_LIMIT, X_STANDBY, X_PULSING,
	X_RAMP_MODE, X_RAMP_START, X_RAMP_STOP, X_RAMP_POINTS, X_INTERLOCK, X_SRC_TRIG, X_LIMIT_FAIL,
};
/* The KE6485Constants values that the stand-in acts on. */
enum {
	SoftwareTrig = 3, Interval = 10, Pstest = 1009, AutoRangeOn = -1, PowerLineCycles = 1,
	DcVolts = 1, DcCurrent = 3, _2WireRes = 5, Charge = 1004,
	SourceBias = 1, SourceDc = 2, SourceRamp = 4, ImmediateOn = 1, ImmediateOff = 2, ImmediateStandby = 4,
	Linear = 0, FilterMoving = 1, FilterRepeating = 2, FilterRepeatingCumulative = 3,
	MathReciprocal = 1, MathMxb = 2, MathPercent = 3, MathLog10 = 4,
	TimestampAbs = 1, TimestampDelta = 2, ElementReading = 1, ElementTime = 2, ElementStatus = 4, ElementSource = 64,
	Lowlimit1Fail = 2, Highlimit1Fail = 4, Lowlimit2Fail = 8, Highlimit2Fail = 16, LimitsPass = 32,
};
#define LOAD 1e9 /* ohms across the voltage source */

#include "common.c"

static const double trig_sources[] = {1, 2, 3, 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008, 1011, END};
static const double sample_triggers[] = {1, 2, 3, Interval, 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008, 1011, END};
static const double arm_sources[] = {1, 2, 3, 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008, Pstest, 1011, END};
static const double functions[] = {DcVolts, DcCurrent, _2WireRes, Charge, END};
static const double current_ranges[] = {2e-9, 20e-9, 200e-9, 2e-6, 20e-6, 200e-6, 2e-3, 20e-3, END};
static const double volt_ranges[] = {2, 20, 200, END};
static const double ohm_ranges[] = {2e3, 20e3, 200e3, 2e6, 20e6, 200e6, 2e9, 20e9, 200e9, 2e12, END};
static const double charge_ranges[] = {2e-9, 20e-9, 200e-9, 2e-6, END};
static const double source_ranges[] = {10, 50, 500, END};
static const double any_ranges[] = {2e-9, 20e-9, 200e-9, 2e-6, 20e-6, 200e-6, 2e-3, 20e-3, 2, 20, 200, 2e3, 20e3, 200e3, 2e6, 20e6, 200e6, 2e9, 20e9, 200e9, 2e12, END};
static const double line_freqs[] = {50, 60, END};
static const double slopes[] = {0, 1, 1001, END};
static const double generators[] = {1, 2, 4, END};

static const Attr attrs[] = {
	IVI_ATTRS,
	{SpecificDriverDescription, 's', 'k', .sdef = "Stand-in driver of the KE6485 picoammeter"},
	{SpecificDriverPrefix, 's', 'k', .sdef = "KE6485"}, {SpecificDriverLocator, 's', 'k', .sdef = "KE6485_32.dll"},
	{SupportedInstrumentModels, 's', 'k', .sdef = "6485"},
	{Function, 'i', 'v', .def = DcCurrent, .list = functions},
	{Range, 'd', 'v', .sent = 1, .coerce = 1, .def = -1, .list = any_ranges},
	{AutoRangeUlimit, 'd', 'v', .def = 20e-3, .lo = 0, .hi = 2e12}, {AutoRangeLlimit, 'd', 'v', .def = 2e-9, .lo = 0, .hi = 2e12},
	{ResolutionAbsolute, 'd', 'v', .def = 1e-12, .lo = 0, .hi = 1},
	{TriggerInterval, 'd', 'v', .def = 0.01, .lo = 0, .hi = 1e5}, {TriggerDelay, 'd', 'v', .sent = 1, .lo = 0, .hi = 999.9998},
	{TriggerSource, 'i', 'v', .def = 1, .list = trig_sources}, {TriggerSlope, 'i', 'v', .list = slopes},
	{TriggerCount, 'i', 'v', .sent = 1, .def = 1, .lo = 1, .hi = 2500}, {SampleTrigger, 'i', 'v', .def = 1, .list = sample_triggers},
	{SampleCount, 'i', 'v', .def = 1, .lo = 1, .hi = 2500}, {MeasCompleteDest, 'i', 'v', .sent = 1, .list = tlinks},
	{SampleInterval, 'd', 'v', .def = 0.01, .lo = 0, .hi = 1e5},
	{ArmSource, 'i', 'v', .def = 1, .list = arm_sources}, {ArmCount, 'i', 'v', .sent = 1, .def = 1, .lo = 1, .hi = 2500},
	{ArmTimer, 'd', 'v', .def = 0.1, .lo = 1e-3, .hi = 99999.999}, {ArmTlinkBypass, 'i', 'v', .def = 2, .lo = 1, .hi = 2},
	{ArmIlin, 'i', 'v', .def = 1, .lo = 1, .hi = 6}, {ArmOlin, 'i', 'v', .def = 2, .lo = 1, .hi = 6},
	{ArmOutput, 'i', 'v', .lo = 0, .hi = 8191},
	{TrigSource, 'i', 'v', .def = 1, .list = trig_sources}, {TrigCount, 'i', 'v', .sent = 1, .def = 1, .lo = 1, .hi = 2500},
	{TrigDelay, 'd', 'v', .sent = 1, .lo = 0, .hi = 999.9998}, {TrigTlinkBypass, 'i', 'v', .def = 2, .lo = 1, .hi = 2},
	{TrigIlin, 'i', 'v', .def = 1, .lo = 1, .hi = 6}, {TrigOlin, 'i', 'v', .def = 2, .lo = 1, .hi = 6},
	{TrigOutput, 'i', 'v', .lo = 0, .hi = 8191}, {TrigDelayAutoEnabled, 'b', 'v'},
	{SourceDelay, 'd', 'v', .lo = 0, .hi = 999.9998},
	{DcvGuardEnabled, 'b', 'v'}, {DcvExtFeedbackEnabled, 'b', 'v'}, {DciDampEnabled, 'b', 'v'}, {ResGuardEnabled, 'b', 'v'},
	{AutoDischargeEnabled, 'b', 'v'}, {AutoDischargeLevel, 'd', 'v', .def = 2e-6, .lo = -2.1e-6, .hi = 2.1e-6},
	{FilterEnabled, 'b', 'v'}, {FilterType, 'i', 'v', .def = FilterRepeating, .lo = 1, .hi = 3},
	{FilterCount, 'i', 'v', .def = 10, .lo = 2, .hi = 100},
	{MedianFilterEnabled, 'b', 'v'}, {MedianFilterRank, 'i', 'v', .def = 1, .lo = 1, .hi = 5},
	{RelativeEnabled, 'b', 'v'}, {RelativeReference, 'd', 'v', .lo = -1e12, .hi = 1e12},
	{MathEnabled, 'b', 'v'}, {MathFunction, 'i', 'v', .def = MathMxb, .lo = 1, .hi = 4},
	{MxbMFactor, 'd', 'v', .def = 1, .lo = -1e12, .hi = 1e12}, {MxbBOffset, 'd', 'v', .lo = -1e12, .hi = 1e12},
	{MathUnits, 's', 'v', .sdef = "X"}, {PercentReference, 'd', 'v', .def = 1, .lo = -1e12, .hi = 1e12},
	{ClimitEnabled, 'b', 'v'}, {ClimitClear, 'b', 'a'},
	{Limit1UpperOutputFailPattern, 'i', 'v', .def = 15, .lo = 0, .hi = 15}, {Limit1LowerOutputFailPattern, 'i', 'v', .def = 15, .lo = 0, .hi = 15},
	{Limit2UpperOutputFailPattern, 'i', 'v', .def = 15, .lo = 0, .hi = 15}, {Limit2LowerOutputFailPattern, 'i', 'v', .def = 15, .lo = 0, .hi = 15},
	{ClimitOutputPassPattern, 'i', 'v', .lo = 0, .hi = 15},
	{Limit1Enabled, 'b', 'v'}, {Limit2Enabled, 'b', 'v'},
	{Limit1UpperValue, 'd', 'v', .def = 1, .lo = -9.999999e20, .hi = 9.999999e20}, {Limit1LowerValue, 'd', 'v', .def = -1, .lo = -9.999999e20, .hi = 9.999999e20},
	{Limit1TestFail, 'b', 'c'},
	{Limit2UpperValue, 'd', 'v', .def = 1, .lo = -9.999999e20, .hi = 9.999999e20}, {Limit2LowerValue, 'd', 'v', .def = -1, .lo = -9.999999e20, .hi = 9.999999e20},
	{Limit2TestFail, 'b', 'c'},
	{DigitalOutputLevel, 'i', 'v', .def = 15, .lo = 0, .hi = 15}, {DigitalOutputAutoDelay, 'd', 'v', .def = 1e-4, .lo = 0, .hi = 60},
	{DigitalOutputClear, 'b', 'a'}, {DigitalOutputAutoEnabled, 'b', 'v'}, {Ttl4Mode, 'i', 'v', .def = 1, .lo = 1, .hi = 2},
	{Ttl4BusyLevel, 'b', 'v'},
	{BufSize, 'i', 'v', .def = 100, .lo = 1, .hi = 2500},
	{BufElements, 'i', 'v', .def = 1, .lo = 0, .hi = 127}, {BufTimestampForm, 'i', 'v', .def = TimestampAbs, .lo = 1, .hi = 2},
	{BufTimestampReset, 'b', 'a'}, {BufDataSource, 'i', 'v', .def = 1, .lo = 1, .hi = 3},
	{BufDataControl, 'i', 'v', .lo = 0, .hi = 1}, {BufDataFormat, 'i', 'v', .def = 1, .lo = 1, .hi = 4},
	{BufByteOrder, 'i', 'v', .def = 1, .lo = 1, .hi = 2}, {BufStatisticsFormat, 'i', 'v', .lo = 0, .hi = 4},
	{AutoZero, 'i', 'v', .def = 1, .lo = 0, .hi = 2}, {ZerocheckEnabled, 'b', 'v'}, {ZerocorrectEnabled, 'b', 'v'},
	{ZerocorrectAcquire, 'b', 'a'}, {ScpiVersion, 's', 'k', .sdef = "1996.0"}, {KeyPress, 'i', 'a', .lo = 1, .hi = 40},
	{DisplayEnabled, 'b', 'v', .def = 1}, {MessageEnabled, 'b', 'v'}, {DisplayMessage, 's', 'v'},
	{FrontPanelLockout, 'b', 'v'},
	{InstrumentOptions, 's', 'k', .sdef = ""},
	{PowerlineFreq, 'd', 'v', .def = 60, .list = line_freqs}, {PowerlineFreqAutoEnabled, 'b', 'v'},
	{ApertureTime, 'd', 's', .lo = 1e-4, .hi = 60}, {ApertureTimeUnits, 'i', 'v', .def = 1, .lo = 0, .hi = 1},
	{ErrorQueueAll, 's', 'c'}, {ErrorCodeNext, 'i', 'c'},
	{ErrorCodeAll, 's', 'c'}, {ErrorQueueCount, 'i', 'c'}, {SourceInterlockFailed, 'b', 'c'},
	{CalibrationLocked, 'b', 'v', .def = 1}, {CalibrationCode, 's', 'v', .sdef = "KI006485"},
	{CalibrationPointInitiate, 'i', 'a'}, {CalibrationConstants, 's', 'k', .sdef = ""}, {CalibrationSave, 'b', 'a'},
	{CalibrationDate, 's', 'v'}, {CalibrationDateDue, 's', 'v'}, {CalibrationCount, 'i', 'k'},
	{CalibrationVoltageOffsetCorrect, 'b', 'a'}, {CalibrationCurrentOffsetCorrect, 'b', 'a'},
	{CalibrationSourceVoltsNegative, 'b', 'a'}, {CalibrationSourceVoltsNegativeValue, 'd', 'v'},
	{CalibrationSourceVoltsZero, 'b', 'a'}, {CalibrationSourceVoltsZeroValue, 'd', 'v'},
	{CalibrationSourceVoltsPositive, 'b', 'a'}, {CalibrationSourceVoltsPositiveValue, 'd', 'v'},
	{CalibrationSourceConstants, 's', 'k', .sdef = ""},
	{LastRelativeResult, 'd', 'c'},
	{AdvancedFilterEnabled, 'b', 'v'}, {AdvancedFilterNtolerance, 'd', 'v', .def = 5, .lo = 0, .hi = 105},
	{Resolution, 'd', 'v', .def = 5.5, .lo = 3.5, .hi = 6.5},
	{DcvRange, 'd', 'v', .sent = 1, .coerce = 1, .def = 20, .list = volt_ranges}, {DcvRangeAutoEnabled, 'b', 'v', .def = 1},
	{DciRange, 'd', 'v', .sent = 1, .coerce = 1, .def = 2e-3, .list = current_ranges}, {DciRangeAutoEnabled, 'b', 'v', .def = 1},
	{ResRange, 'd', 'v', .sent = 1, .coerce = 1, .def = 2e12, .list = ohm_ranges}, {ResRangeAutoEnabled, 'b', 'v', .def = 1},
	{ChargeRange, 'd', 'v', .sent = 1, .coerce = 1, .def = 2e-6, .list = charge_ranges}, {ChargeRangeAutoEnabled, 'b', 'v', .def = 1},
	{DcvApertureTime, 'd', 'v', .def = 6, .lo = 0.01, .hi = 60}, {DciApertureTime, 'd', 'v', .def = 6, .lo = 0.01, .hi = 60},
	{ResApertureTime, 'd', 'v', .def = 6, .lo = 0.01, .hi = 60}, {ChargeApertureTime, 'd', 'v', .def = 6, .lo = 0.01, .hi = 60},
	{PowerlineCycles, 'd', 'v', .def = 6, .lo = 0.01, .hi = 60},
	{DcvAutoRangeUlimit, 'd', 'v', .def = 200, .lo = 0, .hi = 200}, {DciAutoRangeUlimit, 'd', 'v', .def = 20e-3, .lo = 0, .hi = 20e-3},
	{ResAutoRangeUlimit, 'd', 'v', .def = 2e12, .lo = 0, .hi = 2e12}, {ChargeAutoRangeUlimit, 'd', 'v', .def = 2e-6, .lo = 0, .hi = 2e-6},
	{DcvAutoRangeLlimit, 'd', 'v', .def = 2, .lo = 0, .hi = 200}, {DciAutoRangeLlimit, 'd', 'v', .def = 2e-9, .lo = 0, .hi = 20e-3},
	{ResAutoRangeLlimit, 'd', 'v', .def = 2e3, .lo = 0, .hi = 2e12}, {ChargeAutoRangeLlimit, 'd', 'v', .def = 2e-9, .lo = 0, .hi = 2e-6},
	{ChargeAutoRangeLimitGroup, 'i', 'v', .lo = 0, .hi = 1}, {RelativeDataSource, 'i', 'v', .lo = 0, .hi = 1},
	{X_OUTPUT, 'b', 'x'}, {X_GEN, 'i', 'x', .def = SourceDc, .list = generators, .name = "Generator"},
	{X_SRC_FUNC, 'i', 'x', .def = DcVolts, .lo = 1, .hi = 1, .name = "Function"},
	{X_SRC_RANGE, 'd', 'x', .coerce = 1, .def = 10, .list = source_ranges, .name = "Range"},
	{X_SRC_LEVEL, 'd', 'x', .lo = -505, .hi = 505, .name = "Level"}, {X_BIAS_LEVEL, 'd', 'x', .lo = -505, .hi = 505, .name = "Level"},
	{X_SRC_LIMIT, 'd', 'x', .def = 2.5e-5, .lo = 2.5e-5, .hi = 2.5e-2, .name = "Compliance_Limit"},
	{X_STANDBY, 'i', 'x', .lo = 0, .hi = 4, .name = "Standby_Mode"},
	{X_PULSING, 'b', 'x'}, {X_RAMP_MODE, 'i', 'x', .lo = 0, .hi = 1, .name = "RampMode"},
	{X_RAMP_START, 'd', 'x', .lo = -505, .hi = 505, .name = "Start"}, {X_RAMP_STOP, 'd', 'x', .lo = -505, .hi = 505, .name = "Stop"},
	{X_RAMP_POINTS, 'i', 'x', .def = 1, .lo = 1, .hi = 2500, .name = "Step_Count"},
	{X_INTERLOCK, 'b', 'x'}, {X_SRC_TRIG, 'i', 'x', .def = 1, .list = trig_sources, .name = "Trigger_Source"}, {X_LIMIT_FAIL, 'i', 'x'},
};

/* The source voltage of sample k with the output on: the level of the generator that drives it. */
static double source_at(Dev *d, int k)
{
	if (!G(d, X_OUTPUT)) return 0;
	if (G(d, X_GEN) != SourceRamp) return G(d, G(d, X_GEN) == SourceBias ? X_BIAS_LEVEL : X_SRC_LEVEL);
	int n = (int)G(d, X_RAMP_POINTS), j = k % n;
	double a = G(d, X_RAMP_START), b = G(d, X_RAMP_STOP);
	if (n < 2) return a;
	return G(d, X_RAMP_MODE) != Linear ? a * pow(b / a, (double)j / (n - 1)) : a + (b - a) * j / (n - 1);
}

/* Per measurement function: its range, auto-ranging and its limits, aperture (in line cycles) and ranges. */
typedef struct { int f, range, autor, ulimit, llimit, aperture; const double *ranges; } Func;
static const Func funcs[] = {
	{DcVolts, DcvRange, DcvRangeAutoEnabled, DcvAutoRangeUlimit, DcvAutoRangeLlimit, DcvApertureTime, volt_ranges},
	{_2WireRes, ResRange, ResRangeAutoEnabled, ResAutoRangeUlimit, ResAutoRangeLlimit, ResApertureTime, ohm_ranges},
	{Charge, ChargeRange, ChargeRangeAutoEnabled, ChargeAutoRangeUlimit, ChargeAutoRangeLlimit, ChargeApertureTime, charge_ranges},
	{DcCurrent, DciRange, DciRangeAutoEnabled, DciAutoRangeUlimit, DciAutoRangeLlimit, DciApertureTime, current_ranges},
};
/* Function f, or DC current for any other. */
static const Func *func(double f)
{
	int k = 0;
	while (k < 3 && funcs[k].f != (int)f) k++;
	return &funcs[k];
}

/* The line cycles in one unit of aperture time: PowerLineCycles, or seconds. */
static double cycles_per(Dev *d, int unit) { return unit == PowerLineCycles ? 1 : G(d, PowerlineFreq); }

/* What function fn reads for sample k: I = V/R clamped at the source's current limit. */
static double value(Dev *d, const Func *fn, int k, double *v, int *flags)
{
	double i = (*v = source_at(d, k)) / LOAD, lim = G(d, X_SRC_LIMIT);
	if (fabs(i) > lim) { i = copysign(lim, i); *v = i * LOAD; *flags |= F_COMPLIANCE; }
	switch (fn->f) {
	case DcVolts: return *v;
	case _2WireRes: return i ? *v / i : OVER_RANGE;
	case Charge: return i * G(d, ChargeApertureTime) / G(d, PowerlineFreq);
	}
	return i;
}

/* The range that fn reads x on: its own with auto-ranging off, else the smallest that holds x
   within the auto-range limits. */
static double range_of(Dev *d, const Func *fn, double x)
{
	const double *r = fn->ranges;
	if (!G(d, fn->autor)) return G(d, fn->range);
	while (r[1] != END && (fabs(x) > *r || *r < G(d, fn->llimit)) && r[1] <= G(d, fn->ulimit) * (1 + 1e-9)) r++;
	return *r;
}

/* What the present function reads for sample k, overflowing beyond the range it reads on. */
static double raw(Dev *d, int k, double *v, int *flags)
{
	const Func *fn = func(G(d, Function));
	double x = value(d, fn, k, v, flags), r = range_of(d, fn, x);
	if (fabs(x) >= OVER_RANGE || (r > 0 && fabs(x) > r)) { *flags |= F_OVERFLOW; return OVER_RANGE; }
	return x;
}

static double filtered(Dev *d, int i, double *v, int *flags)
{
	int c = G(d, FilterEnabled) ? (int)G(d, FilterCount) : 1, n = 0;
	double sum = 0;
	for (int j = 0; j < c; j++) {
		int k = G(d, FilterType) == FilterMoving ? i - j : i * c + j;
		if (k < 0) break;
		sum += raw(d, k, v, flags);
		n++;
	}
	return sum / n;
}

static int cmp(const void *a, const void *b) { double x = *(const double *)a, y = *(const double *)b; return (x > y) - (x < y); }

/* Reading i through the instrument's processing, in its order, up to stage: 0 filter and
   median, 1 relative, 2 math; limits are tested on the final reading. */
static double process(Dev *d, int i, int stage, double *v, int *flags)
{
	double x = filtered(d, i, v, flags), win[11];
	if (x >= OVER_RANGE) return x;
	if (G(d, MedianFilterEnabled)) {
		int n = 0, f = 0;
		double dummy;
		for (int j = 0; j <= 2 * (int)G(d, MedianFilterRank) && i - j >= 0; j++) win[n++] = filtered(d, i - j, &dummy, &f);
		qsort(win, n, sizeof *win, cmp);
		x = win[n / 2];
	}
	if (stage < 1) return x;
	if (G(d, RelativeEnabled)) x -= G(d, RelativeReference);
	if (stage < 2) return x;
	if (G(d, MathEnabled))
		switch ((int)G(d, MathFunction)) {
		case MathReciprocal: x = x ? 1 / x : OVER_RANGE; break;
		case MathPercent: x = G(d, PercentReference) ? x / G(d, PercentReference) * 100 : OVER_RANGE; break;
		case MathLog10: x = x ? log10(fabs(x)) : -OVER_RANGE; break;
		default: x = G(d, MxbMFactor) * x + G(d, MxbBOffset);
		}
	int lim = 0;
	if (G(d, Limit1Enabled)) lim |= (x > G(d, Limit1UpperValue) ? Highlimit1Fail : 0) | (x < G(d, Limit1LowerValue) ? Lowlimit1Fail : 0);
	if (G(d, Limit2Enabled)) lim |= (x > G(d, Limit2UpperValue) ? Highlimit2Fail : 0) | (x < G(d, Limit2LowerValue) ? Lowlimit2Fail : 0);
	*flags |= lim << 4;
	return x;
}

static void acquire6485(Sess *s, Dev *d)
{
	int n = point_count(d);
	(void)s;
	for (int i = 0; i < n; i++) {
		int f = 0;
		double v, *r = d->rd[i];
		r[0] = process(d, i, 2, &v, &f), r[1] = i * G(d, SampleInterval), r[2] = v, r[3] = f;
		put(d, X_LIMIT_FAIL, f >> 4);
	}
	d->nrd = n;
}

static int special6485(Sess *s, const Attr *a, int set, Val *v)
{
	Dev *d = s->d;
	int st, f = 0, lim = (int)G(d, X_LIMIT_FAIL);
	double volts;
	static char text[NEQ * 90];
	if (ivi_special(s, a, set, v, &st)) return st;
	switch (a->id) {
	case LastRelativeResult: v->d = d->nrd ? process(d, d->nrd - 1, 1, &volts, &f) : 0; break;
	case Limit1TestFail: v->d = (lim & (Lowlimit1Fail | Highlimit1Fail)) != 0; break;
	case Limit2TestFail: v->d = (lim & (Lowlimit2Fail | Highlimit2Fail)) != 0; break;
	case ClimitClear: put(d, X_LIMIT_FAIL, 0); break;
	case SourceInterlockFailed: v->d = 0; break; /* the simulated fixture keeps the interlock closed */
	case ErrorQueueCount: v->d = d->neq; break;
	case ErrorCodeNext: v->d = pop_err(d, text, sizeof text); break;
	case ErrorQueueAll: case ErrorCodeAll: {
		int len = 0;
		text[0] = 0;
		while (d->neq || !len) {
			char e[80];
			int c = pop_err(d, e, sizeof e);
			len += a->id == ErrorCodeAll ? sprintf(text + len, "%s%d", len ? "," : "", c) : sprintf(text + len, "%s%d,\"%s\"", len ? "," : "", c, e);
		}
		v->s = text;
		break;
	}
	case BufTimestampReset: d->t0 = now(); d->tnext = 0; break;
	case ApertureTime: { /* the present function's, in line cycles or seconds as ApertureTimeUnits says */
		int ap = func(G(d, Function))->aperture;
		double cycles = cycles_per(d, (int)G(d, ApertureTimeUnits));
		if (set) put(d, ap, v->d * cycles);
		else v->d = G(d, ap) / cycles;
		break;
	}
	case DigitalOutputClear: put(d, DigitalOutputLevel, 15); break;
	case ZerocorrectAcquire: case KeyPress: break;
	default:
		if (a->id / 100 == 11501 && G(d, CalibrationLocked)) return fail(s, IVI_ERROR_INVALID_VALUE, "calibration is locked");
	}
	return 0;
}

static unsigned events6485(Dev *d)
{
	int f = 0;
	for (int i = 0; i < d->nrd; i++) f |= (int)d->rd[i][3];
	int lim = (int)G(d, X_LIMIT_FAIL);
	return (d->neq ? 1 : 0) | (d->out[0] ? 2 : 0) | (d->state == 2 ? 4 : 0) | (d->state == 1 ? 4096 : 16384)
		| (lim & Lowlimit1Fail ? 32768 : 0) | (lim & Highlimit1Fail ? 65536 : 0) | (lim & Lowlimit2Fail ? 131072 : 0)
		| (lim & Highlimit2Fail ? 262144 : 0) | (d->nrd && !lim ? 524288 : 0) | (d->state == 2 && d->nrd ? 1048576 : 0)
		| (f & F_OVERFLOW ? 2097152 : 0) | (d->nbuf ? 4194304 : 0) | (d->nbuf >= (int)G(d, BufSize) ? 8388608 : 0)
		| (f & F_COMPLIANCE ? 67108864 : 0);
}

/* READ? answers a fresh reading. */
static int command6485(Dev *d, const char *hdr, const char *arg, char *ans)
{
	int f = 0;
	double v;
	(void)arg;
	if (strcmp(hdr, "READ?") && strcmp(hdr, "MEAS?")) return 0;
	sprintf(ans, "%.10g", process(d, 0, 2, &v, &f));
	return 1;
}

/* The function, and its range: AutoRangeOn turns its auto-ranging on; another range turns it
   off, AutoRangeOff holding the range that the function reads on now. */
API int KE6485_ConfigureMeasurement(intptr_t h, int f, double range, double res)
{
	SESSION(h);
	const Func *fn = func(f);
	int flags = 0;
	double v;
	if (range == AutoRangeOn) return SETS(s, {Function, f}, {Range, range}, {ResolutionAbsolute, res}, {fn->autor, 1});
	if (range < 0) range = range_of(d, fn, value(d, fn, 0, &v, &flags));
	return SETS(s, {Function, f}, {Range, range}, {ResolutionAbsolute, res}, {fn->range, range}, {fn->autor, 0});
}

API int KE6485_ConfigureDCVSense(intptr_t h, double range, double nplc, unsigned short guard, unsigned short ext, unsigned short autor)
{
	SESSION(h);
	return SETS(s, {DcvRange, range}, {DcvApertureTime, nplc}, {DcvGuardEnabled, guard}, {DcvExtFeedbackEnabled, ext}, {DcvRangeAutoEnabled, autor});
}
API int KE6485_ConfigureDCISense(intptr_t h, double range, double nplc, unsigned short autor, unsigned short damp)
{
	SESSION(h);
	return SETS(s, {DciRange, range}, {DciApertureTime, nplc}, {DciRangeAutoEnabled, autor}, {DciDampEnabled, damp});
}
API int KE6485_ConfigureRESSense(intptr_t h, double range, double nplc, unsigned short guard, unsigned short autor)
{
	SESSION(h);
	return SETS(s, {ResRange, range}, {ResApertureTime, nplc}, {ResGuardEnabled, guard}, {ResRangeAutoEnabled, autor});
}
API int KE6485_ConfigureCHARGESense(intptr_t h, double range, double nplc, unsigned short dis, unsigned short autor, double level)
{
	SESSION(h);
	return SETS(s, {ChargeRange, range}, {ChargeApertureTime, nplc}, {AutoDischargeEnabled, dis}, {ChargeRangeAutoEnabled, autor}, {AutoDischargeLevel, level});
}
API int KE6485_ConfigureAutoZeroMode(intptr_t h, int mode) { SESSION(h); return SETS(s, {AutoZero, mode}); }
API int KE6485_ConfigureAutoRangeLimitGroup(intptr_t h, int group) { SESSION(h); return SETS(s, {ChargeAutoRangeLimitGroup, group}); }
API int KE6485_ConfigureAutoRangeLimits(intptr_t h, double upper, double lower)
{
	SESSION(h);
	if (lower > upper) return fail(s, IVI_ERROR_INVALID_VALUE, "lower limit %g above upper limit %g", lower, upper);
	const Func *fn = func(G(d, Function));
	return SETS(s, {AutoRangeUlimit, upper}, {AutoRangeLlimit, lower}, {fn->ulimit, upper}, {fn->llimit, lower});
}
/* The aperture is the present function's, kept in line cycles; the unit says how the caller counts it. */
API int KE6485_ConfigureApertureTimeInfo(intptr_t h, double t, int unit)
{
	SESSION(h);
	return SETS(s, {ApertureTimeUnits, unit}, {func(G(d, Function))->aperture, t * cycles_per(d, unit)});
}
API int KE6485_GetApertureTimeInfo(intptr_t h, double *t, int *unit)
{
	SESSION(h);
	Val v = {0, NULL};
	get_attr(s, "", ApertureTime, 'd', &v);
	if (t) *t = v.d;
	if (unit) *unit = (int)G(d, ApertureTimeUnits);
	return 0;
}
API int KE6485_ConfigureTriggerSlope(intptr_t h, int slope) { SESSION(h); return SETS(s, {TriggerSlope, slope}); }
API int KE6485_ConfigureSourceTrigger(intptr_t h, int src, double delay) { SESSION(h); return SETS(s, {X_SRC_TRIG, src}, {SourceDelay, delay}); }
API int KE6485_ConfigureFilter(intptr_t h, int type, int count, double window, unsigned short on)
{
	SESSION(h);
	return SETS(s, {FilterType, type}, {FilterCount, count}, {AdvancedFilterNtolerance, window}, {FilterEnabled, on});
}
API int KE6485_ConfigureMedianFilter(intptr_t h, int rank, unsigned short on) { SESSION(h); return SETS(s, {MedianFilterRank, rank}, {MedianFilterEnabled, on}); }
API int KE6485_ConfigureRelative(intptr_t h, double ref, unsigned short on) { SESSION(h); return SETS(s, {RelativeReference, ref}, {RelativeEnabled, on}); }
API int KE6485_ConfigureMathPercent(intptr_t h, double ref) { SESSION(h); return SETS(s, {PercentReference, ref}); }
API int KE6485_AcquireNewRelativeReference(intptr_t h)
{
	SESSION(h);
	int f = 0;
	double v;
	return SETS(s, {RelativeReference, process(d, 0, 0, &v, &f)});
}
API int KE6485_AcquireNewPercentReference(intptr_t h)
{
	SESSION(h);
	int f = 0;
	double v;
	return SETS(s, {PercentReference, process(d, 0, 1, &v, &f)});
}
API int KE6485_ConfigureLimit(intptr_t h, int index, double upper, double lower, unsigned short on)
{
	SESSION(h);
	if (index != 1 && index != 2) return fail(s, IVI_ERROR_INVALID_VALUE, "limit %d, accepted 1 or 2", index);
	if (lower > upper) return fail(s, IVI_ERROR_INVALID_VALUE, "lower limit %g above upper limit %g", lower, upper);
	return index == 1 ? SETS(s, {Limit1UpperValue, upper}, {Limit1LowerValue, lower}, {Limit1Enabled, on})
		: SETS(s, {Limit2UpperValue, upper}, {Limit2LowerValue, lower}, {Limit2Enabled, on});
}
API int KE6485_FetchLimitData(intptr_t h, unsigned short *u1, unsigned short *l1, unsigned short *u2, unsigned short *l2)
{
	SESSION(h);
	if (!d->nrd) return fail(s, IVI_ERROR_NO_READINGS, "no reading has been tested");
	int lim = (int)G(d, X_LIMIT_FAIL);
	if (u1) *u1 = (lim & Highlimit1Fail) != 0;
	if (l1) *l1 = (lim & Lowlimit1Fail) != 0;
	if (u2) *u2 = (lim & Highlimit2Fail) != 0;
	if (l2) *l2 = (lim & Lowlimit2Fail) != 0;
	return 0;
}
API int KE6485_ConfigureDO(intptr_t h, int level, double delay, int mode, unsigned short ttl4)
{
	SESSION(h);
	return SETS(s, {DigitalOutputLevel, level}, {DigitalOutputAutoDelay, delay}, {Ttl4Mode, mode}, {Ttl4BusyLevel, ttl4});
}
API int KE6485_Fetch(intptr_t h, int max, double *reading)
{
	SESSION(h);
	int n;
	return fetch_points(h, s, max, 1, reading, &n);
}
API int KE6485_Read(intptr_t h, int max, double *reading)
{
	SESSION(h);
	int n;
	initiate(s);
	return fetch_points(h, s, max, 1, reading, &n);
}

/* The range, limit and standby that the generators share, and the level of one of them. */
static int source(Sess *s, int f, double range, int id, double level, double limit, int standby)
{
	int st = SETS(s, {X_SRC_FUNC, f}, {X_SRC_RANGE, range}, {X_SRC_LIMIT, limit}, {X_STANDBY, standby});
	if (st >= 0 && s->opt[0] && fabs(level) > G(s->d, X_SRC_RANGE) * 1.01)
		return fail(s, IVI_ERROR_INVALID_VALUE, "level %g is beyond the %g V range", level, G(s->d, X_SRC_RANGE));
	return st < 0 ? st : SETS(s, {id, level});
}
API int KE6485_ConfigureSourceBias(intptr_t h, int f, double range, double level, double limit, int standby)
{
	SESSION(h);
	keep(s);
	return done(s, source(s, f, range, X_BIAS_LEVEL, level, limit, standby));
}
API int KE6485_ConfigureSourceDC(intptr_t h, int f, double range, double level, unsigned short pulsing, double limit, int standby)
{
	SESSION(h);
	keep(s);
	int st = source(s, f, range, X_SRC_LEVEL, level, limit, standby);
	return done(s, st < 0 ? st : SETS(s, {X_PULSING, pulsing}));
}
API int KE6485_ConfigureSourceRamp(intptr_t h, int f, double range, int mode, double start, double stop, int n,
	unsigned short pulsing, double limit, int standby)
{
	SESSION(h);
	if (mode != Linear && start * stop <= 0) return fail(s, IVI_ERROR_INVALID_VALUE, "a log ramp needs start and stop of one sign, not %g and %g", start, stop);
	keep(s);
	int st = source(s, f, range, X_RAMP_START, start, limit, standby);
	return done(s, st < 0 ? st : SETS(s, {X_RAMP_MODE, mode}, {X_RAMP_STOP, stop}, {X_RAMP_POINTS, n}, {X_PULSING, pulsing}));
}
API int KE6485_ConfigureSourceInterlock(intptr_t h, unsigned short on) { SESSION(h); return SETS(s, {X_INTERLOCK, on}); }
API int KE6485_EnableSource(intptr_t h, int gen, int action) { SESSION(h); return enable_source(s, gen, action); }
API int KE6485_EnableSRQEvents(intptr_t h, int on) { SESSION(h); d->srqon = on != 0; return 0; }

/* Every buffered reading with the elements that format selects: reading, time, status, source. */
API int KE6485_FetchBufferData(intptr_t h, int format, int max, int size, double *arr, int *n)
{
	SESSION(h);
	int k = 0, mask = format ? format : ElementReading, delta = G(d, BufTimestampForm) == TimestampDelta;
	(void)max;
	if (n) *n = 0;
	if (!d->nbuf) return fail(s, IVI_ERROR_NO_READINGS, "the buffer is empty");
	for (int i = 0; i < d->nbuf; i++) {
		double e[] = {d->buf[i][0], d->buf[i][1] - (delta && i ? d->buf[i - 1][1] : delta ? d->buf[i][1] : 0), d->buf[i][3], d->buf[i][2]};
		int bits[] = {ElementReading, ElementTime, ElementStatus, ElementSource};
		for (int j = 0; j < 4; j++)
			if ((mask & bits[j]) && k < size && arr) arr[k++] = e[j];
	}
	if (n) *n = k;
	return 0;
}

static const Model M = {
	"MODEL 6485", "SIMULATED INSTRUMENTS,MODEL 6485,0000002,B01 (stand-in)",
	attrs, sizeof attrs / sizeof *attrs, NULL, command6485, special6485, acquire6485, events6485, 3,
};
