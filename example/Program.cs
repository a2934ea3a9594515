using System;
using System.Runtime.InteropServices;
using Dalsatec.IVI.NET;
using Dalsatec.IVI.NET2;
using Dalsatec.VXIPnP.NET2;

namespace Dalsatec.Example
{
	/// <summary>
	/// Opens each of the three instruments, takes one measurement from each and prints it.
	/// </summary>
	class Program
	{
		static int Main()
		{
			try
			{
				// A DC I-V point: 1 mA sourced, the voltage across the device measured.
				using (Ke24xx smu = new Ke24xx("GPIB0::24::INSTR", true, true))
				{
					double[] reading = new double[1];
					smu.Perform_DC_IV(Ke24xxConstants._1mARange, 10, 1e-3, Ke24xxConstants.AutoRange, Ke24xxConstants.MediumSpeed, reading);
					Console.WriteLine("Source-measure unit, 1 mA sourced: {0} V", reading[0]);
				}

				// A delta reading: +-100 uA alternated, the nanovoltmeter behind the source reads.
				using (KE622X source = new KE622X("GPIB0::12::INSTR", true, true))
				{
					source.ConfigureDeltaMode(100e-6, -100e-6, 10, 0.002, 1, KE622XConstants.AutoRangeOn, 1);
					double[] reading = new double[1];
					int count;
					source.ReadMultiPoint(1000, 1, reading, out count);
					Console.WriteLine("Current source, delta of +-100 uA: {0} V", reading[0]);
				}

				// A current: the picoammeter's voltage source on at 10 V.
				using (KE6485 picoammeter = new KE6485("GPIB0::14::INSTR", true, true))
				{
					picoammeter.ConfigureSourceDC(KE6485Constants.DcVolts, 10, 10, false, 2.5e-5, KE6485Constants.StandbyOff);
					picoammeter.EnableSource(KE6485Constants.SourceDc, KE6485Constants.ImmediateOn);
					double reading;
					picoammeter.Read(1000, out reading);
					Console.WriteLine("Picoammeter, 10 V sourced: {0} A", reading);
				}
				return 0;
			}
			catch (ExternalException e)
			{
				Console.WriteLine("Driver error 0x{0:X8}: {1}", e.ErrorCode, e.Message);
				return 1;
			}
		}
	}
}
