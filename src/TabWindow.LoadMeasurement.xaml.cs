using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using TeamTelemetry_F1_2022.Classes;

namespace TeamTelemetry_F1_2022
{
    public partial class TabWindow : Window
    {
        /// <summary>
        /// Loads a lap the recorder wrote (MainWindow.RecordSample). A .gz file is unpacked next
        /// to itself with Decompress first. Every channel, lap distance too, is put on the
        /// one-metre grid with PrepareOptimizer against a copy of the recorded lap distance, and
        /// laengeMessung1 is the grid's length, distance, so the rival view, ConvertTrackData and
        /// the histograms read the same whole lap as updateDiagram1/2/3.
        /// </summary>
        public void LoadMeasurement(string path)
        {
            List<MeasurementSample> samples;
            try
            {
                // .gz is matched regardless of case, so a file named LAP.GZ also takes the unpack
                // path.
                if (path.EndsWith(".gz", StringComparison.OrdinalIgnoreCase))
                {
                    FileInfo gzFile = new FileInfo(path);
                    // Only the last extension is dropped to get the unpacked file's name. For
                    // example, lap1.csv.gz becomes lap1.csv, which is then read and may be
                    // deleted.
                    path = path.Substring(0, path.Length - gzFile.Extension.Length);
                    // This has to be checked before Decompress runs, or the file Decompress
                    // creates would look as if it had already been there.
                    bool unpacked = File.Exists(path);
                    Decompress(gzFile);
                    samples = MeasurementFile.Read(path);
                    // The unpacked copy is only needed for reading; one the user had already stays.
                    if (!unpacked) File.Delete(path);
                }
                else samples = MeasurementFile.Read(path);
            }
            catch (Exception ex)
            {
                // Returning here leaves every channel array untouched, so the lap loaded earlier
                // stays on screen.
                MessageBox.Show("Can't read measurement " + path + ": " + ex.Message);
                return;
            }

            // Samples past the length of the lap-distance buffer are dropped, so Raw never writes
            // beyond the reused arrays.
            int n = Math.Min(samples.Count, mR_lapDistance.Length);
            MainWindow.SimpleDebugText("LoadMeasurement: " + path + " samples: " + n);

            double[] Raw(double[] buffer, Func<MeasurementSample, double> channel)
            {
                for (int i = 0; i < n; i++) buffer[i] = channel(samples[i]);
                return buffer;
            }
            // The raw distances are kept in their own array because Grid replaces mR_lapDistance
            // itself below. Every channel, distance included, is mapped against this unchanged
            // copy.
            double[] lapDistance = Raw(new double[mR_lapDistance.Length], s => s.lapDistance);
            // Each channel is first written into its existing buffer, then passed to
            // PrepareOptimizer together with the raw distances and the count n.
            double[] Grid(double[] buffer, Func<MeasurementSample, double> channel) => PrepareOptimizer(Raw(buffer, channel), lapDistance, n);

            mR_lapDistance = Grid(mR_lapDistance, s => s.lapDistance);
            m_world_x = Grid(m_world_x, s => s.worldX);
            m_world_z = Grid(m_world_z, s => s.worldZ);
            mR_sector = Grid(mR_sector, s => s.sector);
            mR_susVelFL = Grid(mR_susVelFL, s => s.susVelFL);
            mR_susVelFR = Grid(mR_susVelFR, s => s.susVelFR);
            mR_susVelRL = Grid(mR_susVelRL, s => s.susVelRL);
            mR_susVelRR = Grid(mR_susVelRR, s => s.susVelRR);

            mR_Lap_t = Grid(mR_Lap_t, s => s.lapTime);
            mR_engine = Grid(mR_engine, s => s.engine);
            mR_veh = Grid(mR_veh, s => s.speed);
            mR_app = Grid(mR_app, s => s.throttle);
            mR_gear = Grid(mR_gear, s => s.gear);
            mR_brk = Grid(mR_brk, s => s.brake);
            mR_susFL = Grid(mR_susFL, s => s.susFL);
            mR_susFR = Grid(mR_susFR, s => s.susFR);
            mR_susRL = Grid(mR_susRL, s => s.susRL);
            mR_susRR = Grid(mR_susRR, s => s.susRR);
            mR_gLat = Grid(mR_gLat, s => s.gLat);
            mR_gLon = Grid(mR_gLon, s => s.gLon);
            mR_gVer = Grid(mR_gVer, s => s.gVer);
            mR_gGes = Grid(mR_gGes, s => s.gGes);
            mR_yaw = Grid(mR_yaw, s => s.yaw);
            mR_pitch = Grid(mR_pitch, s => s.pitch);
            mR_roll = Grid(mR_roll, s => s.roll);
            mR_tempSurfaceFL = Grid(mR_tempSurfaceFL, s => s.tempSurfaceFL);
            mR_tempSurfaceFR = Grid(mR_tempSurfaceFR, s => s.tempSurfaceFR);
            mR_tempSurfaceRL = Grid(mR_tempSurfaceRL, s => s.tempSurfaceRL);
            mR_tempSurfaceRR = Grid(mR_tempSurfaceRR, s => s.tempSurfaceRR);
            mR_tempInnerFL = Grid(mR_tempInnerFL, s => s.tempInnerFL);
            mR_tempInnerFR = Grid(mR_tempInnerFR, s => s.tempInnerFR);
            mR_tempInnerRL = Grid(mR_tempInnerRL, s => s.tempInnerRL);
            mR_tempInnerRR = Grid(mR_tempInnerRR, s => s.tempInnerRR);
            mR_tyrePressureFL = Grid(mR_tyrePressureFL, s => s.tyrePressureFL);
            mR_tyrePressureFR = Grid(mR_tyrePressureFR, s => s.tyrePressureFR);
            mR_tyrePressureRL = Grid(mR_tyrePressureRL, s => s.tyrePressureRL);
            mR_tyrePressureRR = Grid(mR_tyrePressureRR, s => s.tyrePressureRR);
            mR_brakeFL = Grid(mR_brakeFL, s => s.brakeFL);
            mR_brakeFR = Grid(mR_brakeFR, s => s.brakeFR);
            mR_brakeRL = Grid(mR_brakeRL, s => s.brakeRL);
            mR_brakeRR = Grid(mR_brakeRR, s => s.brakeRR);
            mR_wheelSlipFL = Grid(mR_wheelSlipFL, s => s.wheelSlipFL);
            mR_wheelSlipFR = Grid(mR_wheelSlipFR, s => s.wheelSlipFR);
            mR_wheelSlipRL = Grid(mR_wheelSlipRL, s => s.wheelSlipRL);
            mR_wheelSlipRR = Grid(mR_wheelSlipRR, s => s.wheelSlipRR);
            mR_wheelSpeedFL = Grid(mR_wheelSpeedFL, s => s.wheelSpeedFL);
            mR_wheelSpeedFR = Grid(mR_wheelSpeedFR, s => s.wheelSpeedFR);
            mR_wheelSpeedRL = Grid(mR_wheelSpeedRL, s => s.wheelSpeedRL);
            mR_wheelSpeedRR = Grid(mR_wheelSpeedRR, s => s.wheelSpeedRR);
            laengeMessung1 = distance;
        }
    }
}
