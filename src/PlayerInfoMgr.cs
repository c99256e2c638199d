/*
 * Static helpers over the saved game data. AddExps passes exps into GameData. The other methods
 * total energy and bounces across every unlocked pipe and format the total play time. Each call
 * reads DataClassHandler<GameData>.data afresh, so the totals always cover the current pipe list.
 */
using System;
using Qarth;

namespace SydaTia.Game
{
    public static class PlayerInfoMgr
    {
        /// <summary>
        /// The recorder lives in a static field, so one instance is shared for the whole process.
        /// </summary>
        public static DataDirtyRecorder dataDirtyRecorder = new DataDirtyRecorder();

        public static void AddExps(BigInteger exps)
        {
            DataClassHandler<GameData>.data.AddExps(exps);
        }

        public static BigInteger GetTotalEnergy()
        {
            BigInteger total = 0;
            foreach (PipeData pipe in DataClassHandler<GameData>.data.gardenData.pipeDataList)
            {
                // Each pipe stores its energy as a decimal string. It is parsed into a BigInteger
                // on every call and summed there, so the total is not limited to the range of an
                // int.
                total += new BigInteger(pipe.strTotalEnergy);
            }
            return total;
        }

        public static int GetTotalBounces()
        {
            int total = 0;
            foreach (PipeData pipe in DataClassHandler<GameData>.data.gardenData.pipeDataList)
            {
                // Bounces are summed as int, with no guard against overflow.
                total += pipe.bounces;
            }
            return total;
        }

        /// <summary>
        /// The play time as "hh:mm:ss".
        /// </summary>
        public static string GetTotalTime()
        {
            TimeSpan time = TimeSpan.FromSeconds(DataClassHandler<GameData>.data.totalTime);
            // TotalHours does not wrap at 24. For example, 90061 seconds gives 25 hours, 1 minute
            // and 1 second, shown as "25:01:01".
            return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }
    }
}
