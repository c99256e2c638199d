using System.Collections.Generic;
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// The pipes and their balls, the boost state that the balls read, and the tap.
    /// </summary>
    public class GardenMgr : TSingleton<GardenMgr>
    {
        private List<Pipe> m_Pipes = new List<Pipe>();
        private List<float> m_ClickTimes = new List<float>();

        public List<Pipe> Pipes
        {
            get { return m_Pipes; }
        }

        private GardenData Garden
        {
            get { return DataClassHandler<GameData>.data.gardenData; }
        }

        // A boost is on while its time lasts; power, speed and grow double while on.
        public bool autoJump
        {
            get { return Garden.autoJumpTime > 0; }
        }

        public float powerRate
        {
            get { return Garden.powerUpTime > 0 ? 2 : 1; }
        }

        public float speedRate
        {
            get { return Garden.speedUpTime > 0 ? 2 : 1; }
        }

        public float radiusMaxRate
        {
            get { return Garden.radiusMaxTime > 0 ? 2 : 1; }
        }

        /// <summary>
        /// Taps within the last second.
        /// </summary>
        public int clickCount
        {
            get
            {
                m_ClickTimes.RemoveAll(t => t <= Time.time - 1);
                return m_ClickTimes.Count;
            }
        }

        /// <summary>
        /// Builds one pipe for each saved pipe.
        /// </summary>
        public void InitGarden()
        {
            Garden.GetMap();
            Garden.GetSkillNum();
            foreach (PipeData data in Garden.pipeDataList)
            {
                BuildPipe(data);
            }
        }

        /// <summary>
        /// Adds the pipe of a newly unlocked ball.
        /// </summary>
        public void AddPipe(int id)
        {
            BuildPipe(Garden.InitItem(id));
            TSingleton<EventSystem>.S.Send(EventID.AddNewPipe, id);
            TSingleton<EventSystem>.S.Send(EventID.PipeUpdate);
        }

        private void BuildPipe(PipeData data)
        {
            GameObject go = new GameObject("Pipe" + data.id);
            go.transform.position = new Vector3(2.5f * data.id, 0, 0);
            Pipe pipe = go.AddComponent<Pipe>();
            m_Pipes.Add(pipe);
            pipe.Init(data);
        }

        public void ClickJump()
        {
            m_ClickTimes.Add(Time.time);
            m_Pipes.ForEach(p => p.ball.ClickJump());
            TSingleton<EventSystem>.S.Send(EventID.ClickJump);
        }

        public void StopJump(bool stop)
        {
            m_Pipes.ForEach(p => p.ball.StopJump(stop));
        }

        public void OnSkillEffectCheck(SkillType type)
        {
            m_Pipes.ForEach(p => p.ball.OnSkillEffect(type));
        }

        public void AddLevel(int id, int levelNum)
        {
            Garden.GetItem(id).AddLevel(levelNum);
            m_Pipes[id].ball.UpdateData(id);
            TSingleton<EventSystem>.S.Send(EventID.PipeUpdate);
        }

        /// <summary>
        /// Once a second: each running boost counts down, and one that ends is taken off the balls.
        /// </summary>
        public void UpdateTime()
        {
            if (Garden.autoJumpTime > 0 && Garden.AddJumpTime(-1) == 0)
            {
                OnSkillEffectCheck(SkillType.AutoJump);
            }
            if (Garden.powerUpTime > 0 && Garden.AddPowerUpTime(-1) == 0)
            {
                OnSkillEffectCheck(SkillType.PowerUp);
            }
            if (Garden.speedUpTime > 0 && Garden.AddSpeedUpTime(-1) == 0)
            {
                OnSkillEffectCheck(SkillType.SpeedUp);
            }
            if (Garden.radiusMaxTime > 0 && Garden.AddRadiusMaxTime(-1) == 0)
            {
                OnSkillEffectCheck(SkillType.RadiusMax);
            }
            TSingleton<EventSystem>.S.Send(EventID.UpdateTime);
        }
    }
}
