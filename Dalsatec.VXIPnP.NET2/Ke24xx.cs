using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Dalsatec.VXIPnP.NET2
{
  /// <summary>
  /// Owns one driver session from construction until Dispose or finalization. Every method forwards
  /// to the matching native entry point with that session. A negative status becomes an
  /// ExternalException carrying the driver's message and code; any other status is returned to the
  /// caller.
  /// </summary>
  public class Ke24xx : IDisposable
  {

    /// <summary>
    /// Session handle written by init and passed as the first argument of every native call. It is
    /// IntPtr.Zero after Dispose.
    /// </summary>
    private IntPtr _handle;
    /// <summary>
    /// Guards against closing the same session twice.
    /// </summary>
    private bool _disposed;

    /// <summary>
    /// This runs only when Dispose was never called, because Dispose suppresses finalization.
    /// </summary>
    ~Ke24xx()
    {
      // The only resource is the native session, so the finalizer path does the same work as an
      // explicit Dispose. The disposing flag is not consulted.
      Dispose(false);
    }



    // -----------------------------------------------------------------
    // Constructor:  enables the use of the Class
    //
    // -----------------------------------------------------------------
    public Ke24xx(String Resource_Name, Boolean ID_Query, Boolean Reset_Device)
    {
      // TestForError receives whatever init wrote to _handle and uses it for the message lookup.
      // If this throws, the caller never gets the object, but the finalizer still runs for it and
      // passes that same value to close if it is not zero.
      int status = PInvoke.init(Resource_Name, Convert.ToUInt16(ID_Query), Convert.ToUInt16(Reset_Device), out _handle);
      PInvoke.TestForError(_handle, status);
    }

    // -----------------------------------------------------------------
    // Interface: DC I-V

    // -----------------------------------------------------------------
    // Configures source and measure functions for current sweep-voltage
    // measure single-point operation.
    // -----------------------------------------------------------------
    public int Configure_DC_IV(Int32 Source_Range, Double Source_Compliance, Double Source_Level, Int32 Sense_Range, Int32 Speed)
    {
      // Each wrapper follows the same pattern: call the driver, throw on a negative status, and
      // otherwise return the status, so a returned value is never negative.
      int status = PInvoke.Configure_DC_IV(_handle, Source_Range, Source_Compliance, Source_Level, Sense_Range, Speed);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Configures the measure-only single-point operation for current sweep mode.
    // -----------------------------------------------------------------
    public int Perform_DC_IV(Int32 Source_Range, Double Source_Compliance, Double Source_Level, Int32 Sense_Range, Int32 Speed, double[] Reading)
    {
      // Reading is filled in by the driver and its length is never passed. Allocate it for every
      // value the chosen configuration returns before calling.
      int status = PInvoke.Perform_DC_IV(_handle, Source_Range, Source_Compliance, Source_Level, Sense_Range, Speed, Reading);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Interface: DC V-I

    // -----------------------------------------------------------------
    // Configures source and measure functions for voltage sweep-current
    // measure single-point operation.
    // -----------------------------------------------------------------
    public int Configure_DC_VI(Int32 Source_Range, Double Source_Compliance, Double Source_Protection, Double Source_Level, Int32 Sense_Range, Int32 Speed)
    {
      int status = PInvoke.Configure_DC_VI(_handle, Source_Range, Source_Compliance, Source_Protection, Source_Level, Sense_Range, Speed);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Configures the measure-only single-point operation for voltage sweep mode.
    // -----------------------------------------------------------------
    public int Perform_DC_VI(Int32 Source_Range, Double Source_Compliance, Double Source_Protection, Double Source_Level, Int32 Sense_Range, Int32 Speed, double[] Reading)
    {
      // Reading is written by the driver without a length, so it must be preallocated large
      // enough.
      int status = PInvoke.Perform_DC_VI(_handle, Source_Range, Source_Compliance, Source_Protection, Source_Level, Sense_Range, Speed, Reading);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Interface: Sweep I-V

    // -----------------------------------------------------------------
    // Configures the trigger model to generate a current sweep using
    // the sweep parameters.
    // -----------------------------------------------------------------
    public int Configure_Sweep_IV(Int32 Ranging, Int32 Spacing, Int32 Direction, Double Source_Compliance, Double Start, Double Stop, Int32 Number_of_Points, Int32 Sense_Range, Int32 Speed)
    {
      int status = PInvoke.Configure_Sweep_IV(_handle, Ranging, Spacing, Direction, Source_Compliance, Start, Stop, Number_of_Points, Sense_Range, Speed);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Configures and performs a current sweep measurement using the
    // sweep parameters.
    // -----------------------------------------------------------------
    public int Perform_Sweep_IV(Int32 Ranging, Int32 Spacing, Int32 Direction, Double Source_Compliance, Double Start, Double Stop, Int32 Number_of_Points, Int32 Sense_Range, Int32 Speed, double[] Reading)
    {
      // Reading receives the sweep results. Size it from Number_of_Points and the values returned
      // per point, because the driver gets no array length.
      int status = PInvoke.Perform_Sweep_IV(_handle, Ranging, Spacing, Direction, Source_Compliance, Start, Stop, Number_of_Points, Sense_Range, Speed, Reading);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Interface: Sweep V-I

    // -----------------------------------------------------------------
    // Configures the trigger model to generate a voltage sweep using
    // the sweep parameters.
    // -----------------------------------------------------------------
    public int Configure_Sweep_VI(Int32 Ranging, Int32 Spacing, Int32 Direction, Double Source_Compliance, Double Source_Protection, Double Start, Double Stop, Int32 Number_of_Points, Int32 Sense_Range, Int32 Speed)
    {
      int status = PInvoke.Configure_Sweep_VI(_handle, Ranging, Spacing, Direction, Source_Compliance, Source_Protection, Start, Stop, Number_of_Points, Sense_Range, Speed);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Configures and performs a voltage sweep measurement using the
    // sweep parameters.
    // -----------------------------------------------------------------
    public int Perform_Sweep_VI(Int32 Ranging, Int32 Spacing, Int32 Direction, Double Source_Compliance, Double Source_Protection, Double Start, Double Stop, Int32 Number_of_Points, Int32 Sense_Range, Int32 Speed, double[] Reading)
    {
      // Reading receives the sweep results without a length check. Allocate it from
      // Number_of_Points before the call.
      int status = PInvoke.Perform_Sweep_VI(_handle, Ranging, Spacing, Direction, Source_Compliance, Source_Protection, Start, Stop, Number_of_Points, Sense_Range, Speed, Reading);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Interface: List I-V

    // -----------------------------------------------------------------
    // Configures the trigger model to generate a current sweep using
    // the sweep parameters.
    // -----------------------------------------------------------------
    public int Configure_List_IV(Int32 Number_Of_Points, double[] Values, Double Source_Compliance, Int32 Sense_Range, Int32 Speed)
    {
      // Values must hold at least Number_Of_Points entries, because the driver reads that many.
      int status = PInvoke.Configure_List_IV(_handle, Number_Of_Points, Values, Source_Compliance, Sense_Range, Speed);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Configures and performs a current sweep list measurement using the
    // list of current points.
    // -----------------------------------------------------------------
    public int Perform_List_IV(Int32 Number_Of_Points, double[] Values, Double Source_Compliance, Int32 Sense_Range, Int32 Speed, double[] Reading)
    {
      // Values supplies Number_Of_Points list points to the driver. Reading is filled by the
      // driver and must be preallocated for the results.
      int status = PInvoke.Perform_List_IV(_handle, Number_Of_Points, Values, Source_Compliance, Sense_Range, Speed, Reading);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Interface: List V-I

    // -----------------------------------------------------------------
    // Configures the trigger model to generate a voltage sweep using
    // the sweep parameters.
    // -----------------------------------------------------------------
    public int Configure_List_VI(Int32 Number_Of_Points, double[] Values, Double Source_Compliance, Double Source_Protection, Int32 Sense_Range, Int32 Speed)
    {
      // The driver reads Number_Of_Points entries from Values, so the array must be at least that
      // long.
      int status = PInvoke.Configure_List_VI(_handle, Number_Of_Points, Values, Source_Compliance, Source_Protection, Sense_Range, Speed);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Configures and performs a voltage sweep list measurement using the
    // specified list of voltage points.
    // -----------------------------------------------------------------
    public int Perform_List_VI(Int32 Number_Of_Points, double[] Values, Double Source_Compliance, Double Source_Protection, Int32 Sense_Range, Int32 Speed, double[] Reading)
    {
      // Values must hold Number_Of_Points entries. Reading must be preallocated, because the
      // driver writes into it without a length.
      int status = PInvoke.Perform_List_VI(_handle, Number_Of_Points, Values, Source_Compliance, Source_Protection, Sense_Range, Speed, Reading);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SCPI Command Set: SOURce Subsystem

    // -----------------------------------------------------------------
    // Selects voltage or current function and the source mode.
    // -----------------------------------------------------------------
    public int ConfigureSourceMode(Int32 Function, Int32 Mode, Int32 Shape, Int32 Range)
    {
      int status = PInvoke.ConfigureSourceMode(_handle, Function, Mode, Shape, Range);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Configures source delay
    // -----------------------------------------------------------------
    public int ConfigureSourceDelay(Boolean Auto, Double Delay)
    {
      // The bool goes to the driver as 1 or 0. Delay is still passed when Auto is true.
      int status = PInvoke.ConfigureSourceDelay(_handle, Convert.ToUInt16(Auto), Delay);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Configures pulse width and delay
    // -----------------------------------------------------------------
    public int ConfigurePulse(Double Width, Double Delay)
    {
      int status = PInvoke.ConfigurePulse(_handle, Width, Delay);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Sets the source limit for the specified source function.
    // -----------------------------------------------------------------
    public int ConfigureSourceCompliance(Int32 Source_Function, Double Level)
    {
      int status = PInvoke.ConfigureSourceCompliance(_handle, Source_Function, Level);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Sets the voltage protection limit.
    // -----------------------------------------------------------------
    public int ConfigureVSourceProtection(Double Level)
    {
      int status = PInvoke.ConfigureVSourceProtection(_handle, Level);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SOUR:VOLT|CURR:IMM sets the source level immediately (V-Source |
    // 			I-Source)
    // -----------------------------------------------------------------
    public int ConfigureSourceLevel(Int32 Source_Function, Double Level, Int32 Update)
    {
      int status = PInvoke.ConfigureSourceLevel(_handle, Source_Function, Level, Update);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SOUR:VOLT|CURR:MODE SWE sets sweep mode settings (V-Source | I-Source)
    // -----------------------------------------------------------------
    public int ConfigureSourceSweep(Int32 Source_Function, Int32 Spacing, Int32 Direction, Int32 Ranging, Double Start, Double Stop, Int32 Number_of_Points)
    {
      int status = PInvoke.ConfigureSourceSweep(_handle, Source_Function, Spacing, Direction, Ranging, Start, Stop, Number_of_Points);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SOUR:VOLT|CURR:MODE LIST set list sweep measurements (V-Source |
    // 			I-Source)
    // -----------------------------------------------------------------
    public int ConfigureSourceList(Int32 Source_Function, Int32 Number_Of_Points, double[] Values)
    {
      // The driver reads Number_Of_Points entries from Values.
      int status = PInvoke.ConfigureSourceList(_handle, Source_Function, Number_Of_Points, Values);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SOURce:CLEar:AUTO Enables or disables source auto clear feature
    // -----------------------------------------------------------------
    public int EnableSourceAutoClear(Boolean State)
    {
      int status = PInvoke.EnableSourceAutoClear(_handle, Convert.ToUInt16(State));
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SOURce:INT  Enables or disables the interlock override, when it is
    //     not installed or tripped.
    // -----------------------------------------------------------------
    public int EnableInterlock(Boolean State)
    {
      int status = PInvoke.EnableInterlock(_handle, Convert.ToUInt16(State));
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Configures source mode when output is turned off
    // -----------------------------------------------------------------
    public int ConfigureOutputOffMode(Int32 Mode)
    {
      int status = PInvoke.ConfigureOutputOffMode(_handle, Mode);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SOURce:LIST:TYPE  Sets the device memory as the source for the next
    // measurement list sweep
    // -----------------------------------------------------------------
    public int UseMemorySweepMode()
    {
      int status = PInvoke.UseMemorySweepMode(_handle);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SOURce:LIST:POINt  Saves a single source value point to memory
    // -----------------------------------------------------------------
    public int SaveMemSweepPoint(Int32 Location)
    {
      int status = PInvoke.SaveMemSweepPoint(_handle, Location);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SOURce:LIST:INQuire  Queries the device memory list sweep
    // measurement points
    // -----------------------------------------------------------------
    public int RecallMemSweepPoint(Int32 Location)
    {
      int status = PInvoke.RecallMemSweepPoint(_handle, Location);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SCPI Command Set: SENSe Subsystem: Function, Range, NPLC, ...

    // -----------------------------------------------------------------
    // SENS:FUNC 'CURR';'VOLT';'RES:CONC ON|OFF;
    //     concurrent measurements are disabled when aperture > .1 PLC
    // -----------------------------------------------------------------
    public int EnableConcurrent(Boolean State)
    {
      int status = PInvoke.EnableConcurrent(_handle, Convert.ToUInt16(State));
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SENS:FUNC 'VOLT'|'CURR'|'RES' selects (V-Sense|I-Sense|Resistance)
    // 			function
    // -----------------------------------------------------------------
    public int SelectSenseFunc(Boolean DCV, Boolean DCI, Boolean RES)
    {
      // The three flags are independent and each goes over as 1 or 0, so more than one function
      // can be requested in a single call.
      int status = PInvoke.SelectSenseFunc(_handle, Convert.ToUInt16(DCV), Convert.ToUInt16(DCI), Convert.ToUInt16(RES));
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SENS:VOLT:RANG|NPLC  sets (V-Sense) range and NPLC (measurement
    //     speed)
    // -----------------------------------------------------------------
    public int ConfigureDCVSense(Int32 Range, Double NPLC)
    {
      int status = PInvoke.ConfigureDCVSense(_handle, Range, NPLC);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SENS:CURR:RANG|NPLC  sets (I-Sense) range and NPLC (measurement
    //     speed)
    // -----------------------------------------------------------------
    public int ConfigureDCISense(Int32 Range, Double NPLC)
    {
      int status = PInvoke.ConfigureDCISense(_handle, Range, NPLC);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SENS:RES:MODE|OCOM|RANG|NPLC sets (RES-Sense) function mode, offset
    //     compensation, range and NPLC (measurement speed)
    // -----------------------------------------------------------------
    public int ConfigureRESSense(Int32 Range, Double NPLC, Int32 Mode, Boolean Compensation)
    {
      // Only Compensation is converted from bool. Mode is passed through as a driver-defined
      // integer.
      int status = PInvoke.ConfigureRESSense(_handle, Range, NPLC, Mode, Convert.ToUInt16(Compensation));
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SENS:AVER:TCON/COUN Configures the averaging filter
    //     (type)/(count/window)
    // -----------------------------------------------------------------
    public int ConfigureFilter(Int32 Type, Int32 Count)
    {
      int status = PInvoke.ConfigureFilter(_handle, Type, Count);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SENS:AVER:STAT ON||OFF Enables/Disables the averaging filter (to
    //     reduce the noise)
    // -----------------------------------------------------------------
    public int EnableFilter(Boolean State)
    {
      int status = PInvoke.EnableFilter(_handle, Convert.ToUInt16(State));
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SCPI Command Set: ARM Subsystem

    // -----------------------------------------------------------------
    // ARM:COUN (Specifies the maximum number of measurement cycles allowed
    //     to execute)
    // ARM:SOUR (Specifies the events to exit the control source layer and
    //     enter the measurement loop)
    // ARM:TIM (Specifies the automatic arm control source layer delay to
    //     trigger action)
    // ARM:OUTP ON|OFF (Specifies LAN eXtensions for Instrumentation)
    //     ARM or IDL to occur
    // (LXI) Outputs a trigger after the ARM event has taken place
    // (LXI) Outputs a trigger after the ARM event has taken place
    // ARM:OUTPut:SIGNal[1] ARM to <NONE|TENTer|TEXecute|TEXit|SENSe|
    //     SOURce|DELay|ALL> 
    // ARM:OUTP:STATe ARM ON|OFF Enable/disable the output of the event
    //     detection
    // ARM:OUTPut:SIGNal[1] IDLE to <NONE|TENTer|TEXecute|TEXit|SENSe|
    //     SOURce|DELay|ALL> 
    // ARM:OUTP:STATe IDLE ON|OFF Enable/disable the output of the event
    //     detection
    // ARM:OUTPut:SIGNal2 ARM to <NONE|TENTer|TEXecute|TEXit|SENSe| SOURce|
    //     DELay|ALL> 
    // ARM:OUTP:STATe2 ARM ON|OFF Enable/disable the output of the event
    //     detection
    // ARM:OUTPut:SIGNal2 IDLE to <NONE|TENTer|TEXecute|TEXit|SENSe|
    //     SOURce|DELay|ALL> 
    // ARM:OUTP:STATe2 IDLE ON|OFF Enable/disable the output of the event
    //     detection
    // ARM:OUTPut:SIGNal[1|2] <SIGN>
    //    
    // ARM:OUTPut:SIGNal[1|2]:MODE <SIGN>      
    //    
    // ARM:OUTPut:SIGNal[1|2]:MODE? 
    // ARM:OUTPut:SIGNal[1|2]:POLarity <SIGN>  
    //    
    // ARM:OUTPut:SIGNal[1|2]:POLarity? 
    // ARM:INP:LEVel[1|2]? 
    // ARM:INP:EDGE[1|2]? 
    // ARM:INP[1|2]:OSC FALL|RIS|EITH|NONE 
    // Specifies oscillator settings for the input triggers
    // -----------------------------------------------------------------
    public int ConfigureArmLayer(Int32 Count, Int32 Trigger_Source, Double Timer, Int32 Trigger_Link_Direction, Int32 Trigger_Link_Input_Line, Int32 Trigger_Link_Output_Line, Int32 Output_On)
    {
      // All integer selectors are passed through unchecked. Range checking, if any, is left to the
      // driver, which reports through a negative status.
      int status = PInvoke.ConfigureArmLayer(_handle, Count, Trigger_Source, Timer, Trigger_Link_Direction, Trigger_Link_Input_Line, Trigger_Link_Output_Line, Output_On);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SCPI Command Set: TRIGger Subsystem

    // -----------------------------------------------------------------
    // TRIGger:COUNt  Specifies the number of triggers that will be
    //     accepted by a given trigger control source layer before the
    //     action layer is bypassed
    // TRIG:SOUR Specifies the events to exit the control source layer,
    //     for the action trigger layer: immediate action, start of action
    //     trigger layer,
    // measure event Guarded Source to out of compliance
    // Guarded Source to in compliance, Buffer reaches fill limit
    //     programmable WAIT
    // TRIG:DEL Specifies the automatic trigger control source layer delay
    //     to action
    // TRIG:OUTP ON|OFF (Specifies LAN eXtensions for Instrumentation
    //     (LXI)
    // Outputs a trigger after the TRIG event has taken place
    // TRIG:OUTP:STAT:TRIG ON|OFF Enable/disable the output of the event
    //     detection
    // -----------------------------------------------------------------
    public int ConfigureTriggerLayer(Int32 Count, Int32 Trigger_Source, Double Delay, Int32 Trigger_Link_Direction, Int32 Trigger_Link_Input_Line, Int32 Input_On, Int32 Trigger_Link_Output_Line, Int32 Output_On)
    {
      // As for the arm layer, values go to the driver unchanged. Invalid combinations surface as
      // an ExternalException.
      int status = PInvoke.ConfigureTriggerLayer(_handle, Count, Trigger_Source, Delay, Trigger_Link_Direction, Trigger_Link_Input_Line, Input_On, Trigger_Link_Output_Line, Output_On);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // TRIGger:CLEar Clears any pending output polling trigger events
    // -----------------------------------------------------------------
    public int ClearTriggers()
    {
      int status = PInvoke.ClearTriggers(_handle);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SCPI Command Set: TRACe Subsystem

    // -----------------------------------------------------------------
    // TRACe:CLEar Clears all readings stored in the data buffer
    // -----------------------------------------------------------------
    public int ClearBuffer()
    {
      int status = PInvoke.ClearBuffer(_handle);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // TRAC:POIN Configures the trace subsystem size and
    //     (TST:FORM) TimeStamp Format
    // -----------------------------------------------------------------
    public int ConfigureBuffer(Int32 Buffer_Size, Int32 TimeStamp_Format)
    {
      int status = PInvoke.ConfigureBuffer(_handle, Buffer_Size, TimeStamp_Format);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // TRAC:FEED:CONT NEXT|NEV ON|OFF Enables or disables the buffer
    // -----------------------------------------------------------------
    public int EnableBuffer(Boolean State)
    {
      int status = PInvoke.EnableBuffer(_handle, Convert.ToUInt16(State));
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SCPI Command Set: OUTPut and PROBe Subsystem

    // -----------------------------------------------------------------
    // OUTPut:TSCRipt <MODE>  Sets the digital I/O port Bit-4 to external
    //     trigger mode	(TEntry/TExit) or start-polarity
    // Sets the polarity of the pin 1 (EOT) and 11 (BUSY) output
    // -----------------------------------------------------------------
    public int ConfigureDigitalOutput(Int32 Bit_4_Function, Int32 EOT_BUSY_Polarity)
    {
      int status = PInvoke.ConfigureDigitalOutput(_handle, Bit_4_Function, EOT_BUSY_Polarity);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // PROB:CONT:ENAB <MODE> Enables or disables contact check
    // PROB:CONT:RES <resistance> Selects the resistance range of the
    //     contact resistance check
    // PROB:CONT:EVEN:TIM <seconds> Sets then delay time during which to
    //     not perform event checking
    // PROB:CONT:LIM:ENAB <mode> Enables or disables the limit checking
    // during which to not perform event checking
    // PROB:CONT:LIM:EVAL <pattern> Select: HI/BILTES => HI, BOTH =>
    //     Outside, LOW/BIHI/ => < < HIGH, IN/ => Inside, OUT/ => Outside
    // PROB:CONT:IPR:ENAB <ENABLE> # CURRENT-VOLTAGE only Enables or
    //     disables on contact current check (ICC)
    // PROB:CONT:CCH:ILIM <LIMIT> # CURRENT-VOLTAGE only Current level to
    //     limit the signal for ICC
    // PROB:CONT:CCH:TIM <SECONDS> # CURRENT-VOLTAGE only Sets the On
    //     Contact (ICC) test delay
    // PROB:CONT:CCH:CLIM # CURRENT-VOLTAGE only Specify in-contact
    //     resistance range (0.1 to 5 V)
    // PROB:CONT:CCH:ENABle	# CURRENT-VOLTAGE only Enables or disables
    //     on-contact checking
    // PROB:CONT:FAIL:CCH PASS|FAIL|CONT | # CURRENT-VOLTAGE only Signal
    //     generated if the test fails
    // PROB:CONT:FAIL:DOUTput <value> Signal set on the digital output
    //     lines when probe contact fails
    // -----------------------------------------------------------------
    public int ConfigureContactCheck(Int32 Resistance_Range, Boolean Enable_Event_Detection, Double Event_Timeout, Boolean Enable_Limit_Check, Int32 Digital_Out_Fail_Pattern)
    {
      int status = PInvoke.ConfigureContactCheck(_handle, Resistance_Range, Convert.ToUInt16(Enable_Event_Detection), Event_Timeout, Convert.ToUInt16(Enable_Limit_Check), Digital_Out_Fail_Pattern);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // PROB:CONT:ENAB <MODE>	Enables or disables contact check
    // -----------------------------------------------------------------
    public int EnableContactCheck(Boolean State)
    {
      int status = PInvoke.EnableContactCheck(_handle, Convert.ToUInt16(State));
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SCPI Command Set: DISPlay Subsystem

    // -----------------------------------------------------------------
    // DISPlay:RESolution Configures the display resolution if enabled
    // -----------------------------------------------------------------
    public int ConfigureDisplayResolution(Int32 Resolution)
    {
      int status = PInvoke.ConfigureDisplayResolution(_handle, Resolution);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // DISP ON|OFF Turn the display on or off
    // -----------------------------------------------------------------
    public int EnableDisplay(Boolean State)
    {
      int status = PInvoke.EnableDisplay(_handle, Convert.ToUInt16(State));
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // DISPlay:MESSage (Displays a message on the front panel display)
    //
    // DISPlay:MMESsage Displays a message on the front panel for a time
    //     specified
    // -----------------------------------------------------------------
    public int EnableDisplayMessage(Int32 Window, Int32 Mode, String Message)
    {
      // Message is marshaled as a null-terminated ANSI string.
      int status = PInvoke.EnableDisplayMessage(_handle, Window, Mode, Message);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SCPI Command Set: SENSe Subsystem: DIAGnostic

    // -----------------------------------------------------------------
    // SENSe:DIAG:GUAR:TYPE <TYPE>  	Selects the electrode to use when
    //     cabling guard
    // SENSe:DIAG:REM:SENS ON||OFF	Enables or disables remote sensing
    // SENSE:DIAG:AZER:CACHE ON||OFF|NEW Enable or disable previous AZero
    //     measurements
    // SENS:DIAG:TER <ARG>	Select between Rear or Front terminals when
    //     instrument used with Ke707A
    // SENSe:DIAG:LFR:MODE <LFreq_act>	Changes the power line frequency
    //     timing reference
    // SENS:DIAG:BEEP ON|OFF	Enables or disables the instrument's
    //     beeper
    // -----------------------------------------------------------------
    public int EnableRemoteSensing(Boolean State)
    {
      int status = PInvoke.EnableRemoteSensing(_handle, Convert.ToUInt16(State));
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SENS:DIAG:GUAR:TYPE <TYPE>	Selects the electrode to use when
    //     cabling guard
    // -----------------------------------------------------------------
    public int SelectGuardType(Int32 Type)
    {
      int status = PInvoke.SelectGuardType(_handle, Type);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SENS:DIAG:BEEP ON|OFF	Enables or disables the instrument's beeper
    // -----------------------------------------------------------------
    public int EnableBeeper(Boolean State)
    {
      int status = PInvoke.EnableBeeper(_handle, Convert.ToUInt16(State));
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SENSE:DIAG:AZER:CACHE ON||OFF|NEW Enable or disable previous AZero
    //     measurements
    // -----------------------------------------------------------------
    public int EnableAutoZero(Boolean State)
    {
      int status = PInvoke.EnableAutoZero(_handle, Convert.ToUInt16(State));
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SENSe:DIAG:LFR:MODE <LFreq_act>	Changes the power line frequency
    //     timing reference
    // -----------------------------------------------------------------
    public int SelectLineFrequency(Int32 Frequency)
    {
      int status = PInvoke.SelectLineFrequency(_handle, Frequency);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SENS:DIAG:TER <ARG>	Select between Rear or Front terminals when
    //     instrument used with Ke707A
    // -----------------------------------------------------------------
    public int SelectTerminals(Int32 Terminals)
    {
      int status = PInvoke.SelectTerminals(_handle, Terminals);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SENS:DIAG:RANG <ARG>	Change range automatically if needed during a
    //     measurement
    // -----------------------------------------------------------------
    public int SetAutoRangeChangeMode(Int32 Type)
    {
      int status = PInvoke.SetAutoRangeChangeMode(_handle, Type);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SENSe:DIAG:TIM:RES:AUTO automatically reset timestamp at each
    //     INITIate
    // -----------------------------------------------------------------
    public int EnableAutoTimestampReset(Boolean State)
    {
      int status = PInvoke.EnableAutoTimestampReset(_handle, Convert.ToUInt16(State));
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SENS:DIAG:TIM:RES resets timestamp to 0
    // -----------------------------------------------------------------
    public int ResetTimestamp()
    {
      int status = PInvoke.ResetTimestamp(_handle);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SENS:DIAG:BATT:RAM erases all data from the battery backed RAM
    // -----------------------------------------------------------------
    public int ResetBatteryBackRAM()
    {
      int status = PInvoke.ResetBatteryBackRAM(_handle);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SENS:DIAG:SAVE Saves a specified device setup (ONLY for Ke6517-B)
    // -----------------------------------------------------------------
    public int SaveSetup(Int32 Setup_Number)
    {
      int status = PInvoke.SaveSetup(_handle, Setup_Number);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SENS:DIAG:REC Recalls a specific setup (ONLY for Ke6517-B)
    // -----------------------------------------------------------------
    public int RecallSetup(Int32 Setup_Number)
    {
      int status = PInvoke.RecallSetup(_handle, Setup_Number);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SENS:DIAG:POW Selects a power-on setup (ONLY for Ke6517-B)
    // -----------------------------------------------------------------
    public int SelectPOSetup(Int32 Setup_Number)
    {
      int status = PInvoke.SelectPOSetup(_handle, Setup_Number);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // ReadRegister: SCPI Command Set: Status Subsystem
    // -----------------------------------------------------------------
    // -----------------------------------------------------------------
    // ReadRegister: Queries the Status Register Model
    // -----------------------------------------------------------------
    public int ReadRegister(Int32 Register, out Int32 Value)
    {
      // Value is assigned by the driver through the out parameter. If the status is negative, the
      // exception means the caller never reads it.
      int status = PInvoke.ReadRegister(_handle, Register, out Value);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Configures the Status Register Model
    // -----------------------------------------------------------------
    public int WriteRegister(Int32 Register, Int32 Value)
    {
      int status = PInvoke.WriteRegister(_handle, Register, Value);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Clears the Enable Registers
    // -----------------------------------------------------------------
    public int ClearEnableRegisters()
    {
      int status = PInvoke.ClearEnableRegisters(_handle);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Clears the Event Registers
    // -----------------------------------------------------------------
    public int ClearEventRegisters()
    {
      int status = PInvoke.ClearEventRegisters(_handle);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Configures the Status Register Model SRQ Events
    // -----------------------------------------------------------------
    public int ConfigureSRQEvents(UInt32 Condition)
    {
      // Condition is an unsigned bit mask handed to the driver unchanged.
      int status = PInvoke.ConfigureSRQEvents(_handle, Condition);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Enable * OPC so GetOPC will work correctly after the next
    // initiation of the measurement cycle
    // -----------------------------------------------------------------
    public int EnableOPC()
    {
      int status = PInvoke.EnableOPC(_handle);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Read: SCPI Command Set: Root Subsystem
    // -----------------------------------------------------------------
    // -----------------------------------------------------------------
    // Read: Reads the measured data from the get NVRAM Buffer and
    // transfers to your computer (Same as FETCH)The ARM and TRIGger
    // models must be configured and idle prior to sampling
    // -----------------------------------------------------------------
    public int Read(Int32 Elements, out Int32 Number_Of_Readings, double[] Values)
    {
      // Number_Of_Readings is how many readings the driver stored. Values must already be large
      // enough, because the driver gets no array length. Elements is passed through unchanged.
      int status = PInvoke.Read(_handle, Elements, out Number_Of_Readings, Values);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // ReadBuffer: Reads the measured data from the get NVRAM Buffer and
    // transfers to your computer (Same as FETCH)The ARM and TRIGger
    // models must be configured and idle prior to sampling
    // -----------------------------------------------------------------
    public int ReadBuffer(Int32 Elements, out Int32 Number_Of_Readings, double[] Values)
    {
      // Same contract as Read: Values is preallocated by the caller and Number_Of_Readings reports
      // how many readings were stored.
      int status = PInvoke.ReadBuffer(_handle, Elements, out Number_Of_Readings, Values);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Initiate: Starts the measurement cycle (trigger propagation), the
    // front panel TRIG LED is ON during the Initiate operation
    // -----------------------------------------------------------------
    public int Initiate()
    {
      int status = PInvoke.Initiate(_handle);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Fetch: Reads the measured data from the NVRAM Buffer and transfers
    // to your computer (Same as READ)
    // -----------------------------------------------------------------
    public int Fetch(Int32 Elements, out Int32 Number_Of_Readings, double[] Values)
    {
      // Same contract as Read. The driver fills Values and reports the count, so the array must be
      // allocated beforehand.
      int status = PInvoke.Fetch(_handle, Elements, out Number_Of_Readings, Values);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Abort: Aborts the measurement cycle (trigger propagation, if in
    // progress) and returns to the Idle State
    // -----------------------------------------------------------------
    public int Abort()
    {
      int status = PInvoke.Abort(_handle);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SCPI Command Set: OUTPut Subsytem

    // -----------------------------------------------------------------
    // OUTPut Subsytem:: Enables or disables the instrument's source
    // output (on current-sweep, list sweep, voltage-sweep, arm layer
    // trigger layer)
    // -----------------------------------------------------------------
    public int EnableSourceOutput(Boolean State)
    {
      int status = PInvoke.EnableSourceOutput(_handle, Convert.ToUInt16(State));
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // OUTPut Subsytem:: Clears the digital I/O port
    // -----------------------------------------------------------------
    public int SetDigitalOutput(Int32 Value)
    {
      int status = PInvoke.SetDigitalOutput(_handle, Value);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // SCPI Command Set: Root Subsystem

    // -----------------------------------------------------------------
    // *OPC?  Queries the operation complete bit in the status register
    // -----------------------------------------------------------------
    public int GetOPC(out Boolean Value)
    {
      ushort Value_def;
      int status = PInvoke.GetOPC(_handle, out Value_def);
      // Convert.ToBoolean treats any non-zero value as true, so both 1 and 2 give true. The out
      // value is set before the status test, so it is already assigned if the driver reports an
      // error.
      Value = Convert.ToBoolean(Value_def);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Queries the service request bit in the status register
    // -----------------------------------------------------------------
    public int GetSRQ(out Boolean SRQ_Status)
    {
      ushort SRQ_Status_def;
      int status = PInvoke.GetSRQ(_handle, out SRQ_Status_def);
      // Any non-zero flag from the driver reads as true.
      SRQ_Status = Convert.ToBoolean(SRQ_Status_def);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // * SPOLL Serial polls the device
    // -----------------------------------------------------------------
    public int Spoll(out Int32 Status_Byte)
    {
      // The status byte arrives widened to Int32.
      int status = PInvoke.Spoll(_handle, out Status_Byte);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // PROBe:CCHeck:IPROt? Queries the front panel safety interlock	by i
    //     the current status condition of the Interlock protection latch
    // port in bit 12 of status register, Returns "1"(tripped or not
    // installed)
    // or "0" (not tripped) to indicate if the particular event or
    //     condition tripped the interlock protection circuit.
    // -----------------------------------------------------------------
    public int QueryInterlockTripped(out Boolean Interlock_Status)
    {
      ushort Interlock_Status_def;
      int status = PInvoke.QueryInterlockTripped(_handle, out Interlock_Status_def);
      // Any non-zero value reads as tripped, matching the "1"/"0" answer described above.
      Interlock_Status = Convert.ToBoolean(Interlock_Status_def);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // PROB:CONT:PASS? Queries the contact check function buy the Contact
    // probe failure in bit 14 of status register, Returns a true
    // result when the contact check has failed.
    // -----------------------------------------------------------------
    public int QueryContactCheckFailure(out Boolean Status)
    {
      ushort Status_def;
      int status = PInvoke.QueryContactCheckFailure(_handle, out Status_def);
      // Any non-zero value reads as a failed contact check.
      Status = Convert.ToBoolean(Status_def);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // General: Functions that are not SCPI defined
    // -----------------------------------------------------------------
    // -----------------------------------------------------------------
    // Reset the instrument
    // -----------------------------------------------------------------
    public int reset()
    {
      int status = PInvoke.reset(_handle);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Test the instrument
    // -----------------------------------------------------------------
    public int self_test(out Int16 Self_Test_Result, System.Text.StringBuilder Self_Test_Message)
    {
      // Self_Test_Message must be created with enough capacity before the call, because the driver
      // writes into it without a length.
      int status = PInvoke.self_test(_handle, out Self_Test_Result, Self_Test_Message);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Read the error queue
    // -----------------------------------------------------------------
    public int error_query(out Int32 Error_Code, System.Text.StringBuilder Error_Message)
    {
      // Error_Message is written by the driver without a length, so its capacity must be set
      // beforehand. A negative status here still throws, with a message looked up by
      // error_message.
      int status = PInvoke.error_query(_handle, out Error_Code, Error_Message);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Read the last error
    // -----------------------------------------------------------------
    public int GetLastError(out Int32 Error_Code, System.Text.StringBuilder Error_Message)
    {
      // Same buffer rule as error_query: allocate the StringBuilder capacity before calling.
      int status = PInvoke.GetLastError(_handle, out Error_Code, Error_Message);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Clear the Error Queue
    // -----------------------------------------------------------------
    public int ClearErrorQueue()
    {
      int status = PInvoke.ClearErrorQueue(_handle);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Read the revision numbers of the instrument driver and firmware
    // -----------------------------------------------------------------
    public int revision_query(System.Text.StringBuilder Instrument_Driver_Revision, System.Text.StringBuilder Firmware_Revision)
    {
      // Both buffers are written by the driver without lengths, so each needs its capacity set
      // before the call.
      int status = PInvoke.revision_query(_handle, Instrument_Driver_Revision, Firmware_Revision);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Send command string
    // -----------------------------------------------------------------
    public int WriteInstrData(String Command_to_send)
    {
      // The command string is marshaled as ANSI and sent exactly as given. No terminator or
      // formatting is added here.
      int status = PInvoke.WriteInstrData(_handle, Command_to_send);
      PInvoke.TestForError(_handle, status);
      return status;
    }

    // -----------------------------------------------------------------
    // Read as soon as possible
    // -----------------------------------------------------------------
    public int ReadInstrData(Int32 Number_of_Bytes_to_Read, System.Text.StringBuilder Receive_Buffer, out Int32 Number_of_Bytes_Actually_Read)
    {
      // Receive_Buffer capacity should be at least Number_of_Bytes_to_Read.
      // Number_of_Bytes_Actually_Read may be smaller than requested.
      int status = PInvoke.ReadInstrData(_handle, Number_of_Bytes_to_Read, Receive_Buffer, out Number_of_Bytes_Actually_Read);
      PInvoke.TestForError(_handle, status);
      return status;
    }



    /// <summary>
    /// Dispose() calls Dispose(true)
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      // The session is already closed at this point. Suppressing finalization stops the finalizer
      // from running Dispose(false) a second time.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The bulk of the clean-up code is implemented in Dispose(bool)
    /// </summary>
    private void Dispose(bool disposing)
    {
      // The flag makes repeated Dispose calls close the session only once. A zero handle means
      // init opened no session (or its driver never loaded), so there is nothing to close.
      if (!_disposed && _handle != IntPtr.Zero)
      {
        // The status from close is not tested, so no exception can escape from Dispose or from the
        // finalizer thread.
        PInvoke.close(_handle);
        // Once zeroed, any later call through this instance passes a null session to the driver
        // rather than a closed one. The driver's status then decides whether it throws.
        _handle = IntPtr.Zero;
      }
      // Set outside the if so the state is the same whichever path reaches here first.
      _disposed = true;
    }

    /// <summary>
    /// This class includes P/Invoke signatures for the entire interface. It is defined 
    /// as an inner class in order to keep it close to the interface and hidden from the
    /// end user.
    /// </summary>
    private class PInvoke
    {

      /// <summary>
      /// The driver writes the new session handle through the out parameter. Every later call
      /// depends on it.
      /// </summary>
      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_init", CallingConvention = CallingConvention.StdCall)]
      public static extern int init(
        String Resource_Name,
        ushort ID_Query,
        ushort Reset_Device,
        out IntPtr Instrument_Handle);

      /// <summary>
      /// Every entry point lives in the same DLL under a Ke24xx_ prefix and uses StdCall, the
      /// calling convention VXIplug&amp;play drivers export on Windows. A mismatch would corrupt
      /// the stack on return.
      /// </summary>
      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_Configure_DC_IV", CallingConvention = CallingConvention.StdCall)]
      public static extern int Configure_DC_IV(
        IntPtr Instrument_Handle,
        Int32 Source_Range,
        Double Source_Compliance,
        Double Source_Level,
        Int32 Sense_Range,
        Int32 Speed);

      /// <summary>
      /// [In, Out] tells the marshaler that the driver writes results into this array and that they
      /// must be visible in the managed copy afterwards. No length is passed, so the caller must
      /// allocate enough elements before the call.
      /// </summary>
      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_Perform_DC_IV", CallingConvention = CallingConvention.StdCall)]
      public static extern int Perform_DC_IV(
        IntPtr Instrument_Handle,
        Int32 Source_Range,
        Double Source_Compliance,
        Double Source_Level,
        Int32 Sense_Range,
        Int32 Speed,
        [In, Out] double[] Reading);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_Configure_DC_VI", CallingConvention = CallingConvention.StdCall)]
      public static extern int Configure_DC_VI(
        IntPtr Instrument_Handle,
        Int32 Source_Range,
        Double Source_Compliance,
        Double Source_Protection,
        Double Source_Level,
        Int32 Sense_Range,
        Int32 Speed);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_Perform_DC_VI", CallingConvention = CallingConvention.StdCall)]
      public static extern int Perform_DC_VI(
        IntPtr Instrument_Handle,
        Int32 Source_Range,
        Double Source_Compliance,
        Double Source_Protection,
        Double Source_Level,
        Int32 Sense_Range,
        Int32 Speed,
        [In, Out] double[] Reading);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_Configure_Sweep_IV", CallingConvention = CallingConvention.StdCall)]
      public static extern int Configure_Sweep_IV(
        IntPtr Instrument_Handle,
        Int32 Ranging,
        Int32 Spacing,
        Int32 Direction,
        Double Source_Compliance,
        Double Start,
        Double Stop,
        Int32 Number_of_Points,
        Int32 Sense_Range,
        Int32 Speed);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_Perform_Sweep_IV", CallingConvention = CallingConvention.StdCall)]
      public static extern int Perform_Sweep_IV(
        IntPtr Instrument_Handle,
        Int32 Ranging,
        Int32 Spacing,
        Int32 Direction,
        Double Source_Compliance,
        Double Start,
        Double Stop,
        Int32 Number_of_Points,
        Int32 Sense_Range,
        Int32 Speed,
        [In, Out] double[] Reading);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_Configure_Sweep_VI", CallingConvention = CallingConvention.StdCall)]
      public static extern int Configure_Sweep_VI(
        IntPtr Instrument_Handle,
        Int32 Ranging,
        Int32 Spacing,
        Int32 Direction,
        Double Source_Compliance,
        Double Source_Protection,
        Double Start,
        Double Stop,
        Int32 Number_of_Points,
        Int32 Sense_Range,
        Int32 Speed);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_Perform_Sweep_VI", CallingConvention = CallingConvention.StdCall)]
      public static extern int Perform_Sweep_VI(
        IntPtr Instrument_Handle,
        Int32 Ranging,
        Int32 Spacing,
        Int32 Direction,
        Double Source_Compliance,
        Double Source_Protection,
        Double Start,
        Double Stop,
        Int32 Number_of_Points,
        Int32 Sense_Range,
        Int32 Speed,
        [In, Out] double[] Reading);

      /// <summary>
      /// Values has no Out attribute, so it is only marshaled into the driver. Number_Of_Points
      /// tells the driver how many elements to read, so the array must hold at least that many.
      /// </summary>
      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_Configure_List_IV", CallingConvention = CallingConvention.StdCall)]
      public static extern int Configure_List_IV(
        IntPtr Instrument_Handle,
        Int32 Number_Of_Points,
        double[] Values,
        Double Source_Compliance,
        Int32 Sense_Range,
        Int32 Speed);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_Perform_List_IV", CallingConvention = CallingConvention.StdCall)]
      public static extern int Perform_List_IV(
        IntPtr Instrument_Handle,
        Int32 Number_Of_Points,
        double[] Values,
        Double Source_Compliance,
        Int32 Sense_Range,
        Int32 Speed,
        [In, Out] double[] Reading);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_Configure_List_VI", CallingConvention = CallingConvention.StdCall)]
      public static extern int Configure_List_VI(
        IntPtr Instrument_Handle,
        Int32 Number_Of_Points,
        double[] Values,
        Double Source_Compliance,
        Double Source_Protection,
        Int32 Sense_Range,
        Int32 Speed);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_Perform_List_VI", CallingConvention = CallingConvention.StdCall)]
      public static extern int Perform_List_VI(
        IntPtr Instrument_Handle,
        Int32 Number_Of_Points,
        double[] Values,
        Double Source_Compliance,
        Double Source_Protection,
        Int32 Sense_Range,
        Int32 Speed,
        [In, Out] double[] Reading);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigureSourceMode", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigureSourceMode(
        IntPtr Instrument_Handle,
        Int32 Function,
        Int32 Mode,
        Int32 Shape,
        Int32 Range);

      /// <summary>
      /// Booleans cross the boundary as 16-bit unsigned values, matching the VXIplug&amp;play
      /// ViBoolean type. The public wrappers turn bool into 1 or 0 with Convert.ToUInt16.
      /// </summary>
      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigureSourceDelay", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigureSourceDelay(
        IntPtr Instrument_Handle,
        ushort Auto,
        Double Delay);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigurePulse", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigurePulse(
        IntPtr Instrument_Handle,
        Double Width,
        Double Delay);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigureSourceCompliance", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigureSourceCompliance(
        IntPtr Instrument_Handle,
        Int32 Source_Function,
        Double Level);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigureVSourceProtection", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigureVSourceProtection(
        IntPtr Instrument_Handle,
        Double Level);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigureSourceLevel", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigureSourceLevel(
        IntPtr Instrument_Handle,
        Int32 Source_Function,
        Double Level,
        Int32 Update);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigureSourceSweep", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigureSourceSweep(
        IntPtr Instrument_Handle,
        Int32 Source_Function,
        Int32 Spacing,
        Int32 Direction,
        Int32 Ranging,
        Double Start,
        Double Stop,
        Int32 Number_of_Points);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigureSourceList", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigureSourceList(
        IntPtr Instrument_Handle,
        Int32 Source_Function,
        Int32 Number_Of_Points,
        double[] Values);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_EnableSourceAutoClear", CallingConvention = CallingConvention.StdCall)]
      public static extern int EnableSourceAutoClear(
        IntPtr Instrument_Handle,
        ushort State);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_EnableInterlock", CallingConvention = CallingConvention.StdCall)]
      public static extern int EnableInterlock(
        IntPtr Instrument_Handle,
        ushort State);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigureOutputOffMode", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigureOutputOffMode(
        IntPtr Instrument_Handle,
        Int32 Mode);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_UseMemorySweepMode", CallingConvention = CallingConvention.StdCall)]
      public static extern int UseMemorySweepMode(
        IntPtr Instrument_Handle);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_SaveMemSweepPoint", CallingConvention = CallingConvention.StdCall)]
      public static extern int SaveMemSweepPoint(
        IntPtr Instrument_Handle,
        Int32 Location);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_RecallMemSweepPoint", CallingConvention = CallingConvention.StdCall)]
      public static extern int RecallMemSweepPoint(
       IntPtr Instrument_Handle,
        Int32 Location);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_EnableConcurrent", CallingConvention = CallingConvention.StdCall)]
      public static extern int EnableConcurrent(
        IntPtr Instrument_Handle,
        ushort State);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_SelectSenseFunc", CallingConvention = CallingConvention.StdCall)]
      public static extern int SelectSenseFunc(
        IntPtr Instrument_Handle,
        ushort DCV,
        ushort DCI,
        ushort RES);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigureDCVSense", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigureDCVSense(
        IntPtr Instrument_Handle,
        Int32 Range,
        Double NPLC);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigureDCISense", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigureDCISense(
        IntPtr Instrument_Handle,
        Int32 Range,
        Double NPLC);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigureRESSense", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigureRESSense(
        IntPtr Instrument_Handle,
        Int32 Range,
        Double NPLC,
        Int32 Mode,
        ushort Compensation);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigureFilter", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigureFilter(
        IntPtr Instrument_Handle,
        Int32 Type,
        Int32 Count);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_EnableFilter", CallingConvention = CallingConvention.StdCall)]
      public static extern int EnableFilter(
        IntPtr Instrument_Handle,
        ushort State);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigureArmLayer", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigureArmLayer(
        IntPtr Instrument_Handle,
        Int32 Count,
        Int32 Trigger_Source,
        Double Timer,
        Int32 Trigger_Link_Direction,
        Int32 Trigger_Link_Input_Line,
        Int32 Trigger_Link_Output_Line,
        Int32 Output_On);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigureTriggerLayer", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigureTriggerLayer(
        IntPtr Instrument_Handle,
        Int32 Count,
        Int32 Trigger_Source,
        Double Delay,
        Int32 Trigger_Link_Direction,
        Int32 Trigger_Link_Input_Line,
        Int32 Input_On,
        Int32 Trigger_Link_Output_Line,
        Int32 Output_On);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ClearTriggers", CallingConvention = CallingConvention.StdCall)]
      public static extern int ClearTriggers(
        IntPtr Instrument_Handle);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ClearBuffer", CallingConvention = CallingConvention.StdCall)]
      public static extern int ClearBuffer(
        IntPtr Instrument_Handle);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigureBuffer", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigureBuffer(
        IntPtr Instrument_Handle,
        Int32 Buffer_Size,
        Int32 TimeStamp_Format);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_EnableBuffer", CallingConvention = CallingConvention.StdCall)]
      public static extern int EnableBuffer(
        IntPtr Instrument_Handle,
        ushort State);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigureDigitalOutput", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigureDigitalOutput(
        IntPtr Instrument_Handle,
        Int32 Bit_4_Function,
        Int32 EOT_BUSY_Polarity);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigureContactCheck", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigureContactCheck(
        IntPtr Instrument_Handle,
        Int32 Resistance_Range,
        ushort Enable_Event_Detection,
        Double Event_Timeout,
        ushort Enable_Limit_Check,
        Int32 Digital_Out_Fail_Pattern);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_EnableContactCheck", CallingConvention = CallingConvention.StdCall)]
      public static extern int EnableContactCheck(
        IntPtr Instrument_Handle,
        ushort State);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigureDisplayResolution", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigureDisplayResolution(
        IntPtr Instrument_Handle,
        Int32 Resolution);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_EnableRemoteSensing", CallingConvention = CallingConvention.StdCall)]
      public static extern int EnableRemoteSensing(
        IntPtr Instrument_Handle,
        ushort State);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_SelectGuardType", CallingConvention = CallingConvention.StdCall)]
      public static extern int SelectGuardType(
        IntPtr Instrument_Handle,
        Int32 Type);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_EnableBeeper", CallingConvention = CallingConvention.StdCall)]
      public static extern int EnableBeeper(
        IntPtr Instrument_Handle,
        ushort State);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_EnableAutoZero", CallingConvention = CallingConvention.StdCall)]
      public static extern int EnableAutoZero(
        IntPtr Instrument_Handle,
        ushort State);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_SelectLineFrequency", CallingConvention = CallingConvention.StdCall)]
      public static extern int SelectLineFrequency(
        IntPtr Instrument_Handle,
        Int32 Frequency);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_SelectTerminals", CallingConvention = CallingConvention.StdCall)]
      public static extern int SelectTerminals(
        IntPtr Instrument_Handle,
        Int32 Terminals);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_SetAutoRangeChangeMode", CallingConvention = CallingConvention.StdCall)]
      public static extern int SetAutoRangeChangeMode(
        IntPtr Instrument_Handle,
        Int32 Type);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_EnableAutoTimestampReset", CallingConvention = CallingConvention.StdCall)]
      public static extern int EnableAutoTimestampReset(
        IntPtr Instrument_Handle,
        ushort State);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ResetTimestamp", CallingConvention = CallingConvention.StdCall)]
      public static extern int ResetTimestamp(
        IntPtr Instrument_Handle);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ResetBatteryBackRAM", CallingConvention = CallingConvention.StdCall)]
      public static extern int ResetBatteryBackRAM(
        IntPtr Instrument_Handle);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_SaveSetup", CallingConvention = CallingConvention.StdCall)]
      public static extern int SaveSetup(
        IntPtr Instrument_Handle,
        Int32 Setup_Number);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_RecallSetup", CallingConvention = CallingConvention.StdCall)]
      public static extern int RecallSetup(
        IntPtr Instrument_Handle,
        Int32 Setup_Number);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_SelectPOSetup", CallingConvention = CallingConvention.StdCall)]
      public static extern int SelectPOSetup(
        IntPtr Instrument_Handle,
        Int32 Setup_Number);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ReadRegister", CallingConvention = CallingConvention.StdCall)]
      public static extern int ReadRegister(
        IntPtr Instrument_Handle,
        Int32 Register,
        out Int32 Value);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_WriteRegister", CallingConvention = CallingConvention.StdCall)]
      public static extern int WriteRegister(
        IntPtr Instrument_Handle,
        Int32 Register,
        Int32 Value);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ClearEnableRegisters", CallingConvention = CallingConvention.StdCall)]
      public static extern int ClearEnableRegisters(
        IntPtr Instrument_Handle);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ClearEventRegisters", CallingConvention = CallingConvention.StdCall)]
      public static extern int ClearEventRegisters(
        IntPtr Instrument_Handle);

      /// <summary>
      /// The only unsigned mask in the interface. It is passed as uint so that a condition with the
      /// top bit set is not treated as a negative number.
      /// </summary>
      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ConfigureSRQEvents", CallingConvention = CallingConvention.StdCall)]
      public static extern int ConfigureSRQEvents(
        IntPtr Instrument_Handle,
        uint Condition);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_EnableOPC", CallingConvention = CallingConvention.StdCall)]
      public static extern int EnableOPC(
        IntPtr Instrument_Handle);

      /// <summary>
      /// Read, ReadBuffer and Fetch share one signature. The driver reports how many readings it
      /// stored through Number_Of_Readings and writes them into Values.
      /// </summary>
      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_Read", CallingConvention = CallingConvention.StdCall)]
      public static extern int Read(
        IntPtr Instrument_Handle,
        Int32 Elements,
        out Int32 Number_Of_Readings,
        [In, Out] double[] Values);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ReadBuffer", CallingConvention = CallingConvention.StdCall)]
      public static extern int ReadBuffer(
        IntPtr Instrument_Handle,
        Int32 Elements,
        out Int32 Number_Of_Readings,
        [In, Out] double[] Values);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_Initiate", CallingConvention = CallingConvention.StdCall)]
      public static extern int Initiate(
        IntPtr Instrument_Handle);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_Fetch", CallingConvention = CallingConvention.StdCall)]
      public static extern int Fetch(
        IntPtr Instrument_Handle,
        Int32 Elements,
        out Int32 Number_Of_Readings,
        [In, Out] double[] Values);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_Abort", CallingConvention = CallingConvention.StdCall)]
      public static extern int Abort(
        IntPtr Instrument_Handle);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_EnableSourceOutput", CallingConvention = CallingConvention.StdCall)]
      public static extern int EnableSourceOutput(
        IntPtr Instrument_Handle,
        ushort State);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_SetDigitalOutput", CallingConvention = CallingConvention.StdCall)]
      public static extern int SetDigitalOutput(
        IntPtr Instrument_Handle,
        Int32 Value);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_EnableDisplay", CallingConvention = CallingConvention.StdCall)]
      public static extern int EnableDisplay(
        IntPtr Instrument_Handle,
        ushort State);

      /// <summary>
      /// Strings are marshaled as null-terminated ANSI by default, so characters outside the ANSI
      /// code page do not reach the instrument as written.
      /// </summary>
      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_EnableDisplayMessage", CallingConvention = CallingConvention.StdCall)]
      public static extern int EnableDisplayMessage(
        IntPtr Instrument_Handle,
        Int32 Window,
        Int32 Mode,
        string Message);

      /// <summary>
      /// The native call returns the flag as a 16-bit value. The public wrapper converts it to
      /// bool.
      /// </summary>
      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_GetOPC", CallingConvention = CallingConvention.StdCall)]
      public static extern int GetOPC(
        IntPtr Instrument_Handle,
        out ushort Value);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_GetSRQ", CallingConvention = CallingConvention.StdCall)]
      public static extern int GetSRQ(
        IntPtr Instrument_Handle,
        out ushort SRQ_Status);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_Spoll", CallingConvention = CallingConvention.StdCall)]
      public static extern int Spoll(
        IntPtr Instrument_Handle,
        out Int32 Status_Byte);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_QueryInterlockTripped", CallingConvention = CallingConvention.StdCall)]
      public static extern int QueryInterlockTripped(
        IntPtr Instrument_Handle,
        out ushort Interlock_Status);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_QueryContactCheckFailure", CallingConvention = CallingConvention.StdCall)]
      public static extern int QueryContactCheckFailure(
        IntPtr Instrument_Handle,
        out ushort Status);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_reset", CallingConvention = CallingConvention.StdCall)]
      public static extern int reset(
        IntPtr Instrument_Handle);

      /// <summary>
      /// A StringBuilder argument is marshaled as a writable character buffer sized by its
      /// capacity. The driver receives no length, so the caller must allocate enough room.
      /// </summary>
      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_self_test", CallingConvention = CallingConvention.StdCall)]
      public static extern int self_test(
        IntPtr Instrument_Handle,
        out Int16 Self_Test_Result,
        System.Text.StringBuilder Self_Test_Message);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_error_query", CallingConvention = CallingConvention.StdCall)]
      public static extern int error_query(
        IntPtr Instrument_Handle,
        out Int32 Error_Code,
        System.Text.StringBuilder Error_Message);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_GetLastError", CallingConvention = CallingConvention.StdCall)]
      public static extern int GetLastError(
        IntPtr Instrument_Handle,
        out Int32 Error_Code,
        System.Text.StringBuilder Error_Message);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ClearErrorQueue", CallingConvention = CallingConvention.StdCall)]
      public static extern int ClearErrorQueue(
        IntPtr Instrument_Handle);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_revision_query", CallingConvention = CallingConvention.StdCall)]
      public static extern int revision_query(
        IntPtr Instrument_Handle,
        System.Text.StringBuilder Instrument_Driver_Revision,
        System.Text.StringBuilder Firmware_Revision);

      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_WriteInstrData", CallingConvention = CallingConvention.StdCall)]
      public static extern int WriteInstrData(
        IntPtr Instrument_Handle,
        String Command_to_send);

      /// <summary>
      /// Here a byte count is passed next to the buffer. The StringBuilder capacity should be at
      /// least Number_of_Bytes_to_Read so the driver cannot write past it.
      /// </summary>
      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_ReadInstrData", CallingConvention = CallingConvention.StdCall)]
      public static extern int ReadInstrData(
        IntPtr Instrument_Handle,
        Int32 Number_of_Bytes_to_Read,
        System.Text.StringBuilder Receive_Buffer,
        out Int32 Number_of_Bytes_Actually_Read);

      /// <summary>
      /// Called only from Dispose(bool), which ignores its status.
      /// </summary>
      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_close", CallingConvention = CallingConvention.StdCall)]
      public static extern int close(IntPtr session);

      /// <summary>
      /// This function uses the instrument error query function to retrieve the error
      /// message for the given return/status value from the current instrument.
      /// </summary>
      [DllImport("Ke24xx_32.dll", EntryPoint = "Ke24xx_error_message", CallingConvention = CallingConvention.StdCall)]
      public static extern int error_message(IntPtr session, int status_code, StringBuilder message);

      /// <summary>
      /// Public so every wrapper in the outer class can share one error path. It returns the status
      /// unchanged when it does not throw.
      /// </summary>
      public static int TestForError(IntPtr handle, int status)
      {
        // Only negative codes count as errors, following the VXIplug&play convention. Zero and
        // positive codes are passed back unchanged, so callers still see warnings or completion
        // codes as a positive return value from every public method.
        if (status < 0)
        {
          // ThrowError never returns normally, so the return below is only reached for
          // non-negative codes.
          ThrowError(handle, status);
        }
        return status;
      }

      /// <summary>
      /// Declared to return int so it can be used in an expression, but every path ends in a throw.
      /// </summary>
      public static int ThrowError(IntPtr handle, int code)
      {
        // At most, this will be a 256 byte buffer
        int size = 256;

        // The native side gets this buffer without a length, so its capacity must be set here
        // before the call. Growing the text afterwards has no effect on what the driver may write.
        StringBuilder message = new StringBuilder(size);

        // The return code of the lookup is ignored. If it fails, the message may be empty, but the
        // original status still travels in the exception's ErrorCode.
        error_message(handle, code, message);

        // ExternalException keeps the driver status as ErrorCode. A caller can catch it and read
        // the numeric code even when the text is unhelpful.
        throw new ExternalException(message.ToString(), code);
      }

    }
  }
}
