using System;
using System.IO;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SydaTia.Game.Tests
{
    /// <summary>
    /// Each test starts from an empty world with a save folder of its own.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        readonly string m_SaveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", m_SaveDir);
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(m_SaveDir))
            {
                Directory.Delete(m_SaveDir, true);
            }
        }

        protected static GameData Data
        {
            get { return DataClassHandler<GameData>.data; }
        }

        protected static GardenData Garden
        {
            get { return Data.gardenData; }
        }

        protected static string Row(int index, string child = null)
        {
            return "GamingPanel/m_ListView/" + index + (child == null ? "" : "/" + child);
        }

        /// <summary>
        /// Starts the game as the host does; the guide stays off unless asked for.
        /// </summary>
        protected static void StartGame(bool guide = false)
        {
            TSingleton<AppConfig>.S.isGuideActive = guide;
            new GameObject("GameplayMgr").AddComponent<GameplayMgr>();
            Engine.Step();
        }

        /// <summary>
        /// Taps ball row 0 and waits for NewBallPanel to add the pipe.
        /// </summary>
        protected static void UnlockFirstBall()
        {
            Tap(Row(0, "m_BtnLongConfirm"));
            Engine.Run(6);
        }

        protected static void Tap(string path)
        {
            Hold(path, 0);
        }

        protected static void Hold(string path, float seconds)
        {
            Selectable button = (Selectable)Engine.Find(path).Find(typeof(Selectable));
            button.OnPointerDown(null);
            Engine.Run(seconds);
            button.OnPointerUp(null);
            Engine.Step();
        }

        protected static string TextAt(string path)
        {
            return ((Text)Engine.Find(path).Find(typeof(Text))).text;
        }

        /// <summary>
        /// Looks the path up without letting placeholders add what is asked of them.
        /// </summary>
        protected static bool Shown(string path)
        {
            string[] names = path.Split('/');
            GameObject go = null;
            foreach (GameObject root in Engine.Roots)
            {
                go = root.name == names[0] ? root : go;
            }
            for (int i = 1; go != null && i < names.Length; i++)
            {
                Transform child = go.transform.m_Children.Find(c => c.name == names[i]);
                go = child == null ? null : child.gameObject;
            }
            return go != null && go.activeInHierarchy;
        }

        /// <summary>
        /// The highest the object gets in the next two seconds.
        /// </summary>
        protected static float Peak(Transform target)
        {
            float top = float.MinValue;
            for (int i = 0; i < 120; i++)
            {
                Engine.Step();
                top = Math.Max(top, target.position.y);
            }
            return top;
        }

        protected static bool IsOpen(UIID id)
        {
            return TMonoSingleton<UIMgr>.S.FindPanel(id) != null;
        }

        protected static void Open(UIID id, params object[] args)
        {
            TMonoSingleton<UIMgr>.S.OpenPanel(id, args);
            Engine.Step();
        }

        /// <summary>
        /// Runs frame by frame until the condition holds, at most the seconds given.
        /// </summary>
        protected static void RunUntil(Func<bool> condition, float seconds)
        {
            for (int i = 0; i < seconds * 60 && !condition(); i++)
            {
                Engine.Step();
            }
            Assert.True(condition());
        }
    }
}
