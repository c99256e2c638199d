/*
 * Runs one bouncing ball tied to a pipe entry, driven by Rigidbody2D physics. Init reads the
 * pipe's level through UpdateData to set drop height, launch speed, score and size, places the
 * ball, then applies skill states from GardenMgr. FixedUpdate caps vertical speed at
 * m_SpeedLimitUp. Each collision scores, and then either lowers that cap until the ball stops or,
 * under auto-jump, relaunches it at full speed. ClickJump boosts gravity and speed for a moment,
 * and a Timer callback later calls CheckAllSkill to bring back the normal skill values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Qarth;
using DG.Tweening;

namespace SydaTia.Game
{
    public class Ball : MonoBehaviour
    {
        /// <summary>
        /// Its vertical velocity is overwritten every physics step, and simulation is switched off
        /// when the speed cap reaches zero.
        /// </summary>
        [SerializeField]
        Rigidbody2D m_Rigidbody;
        /// <summary>
        /// The world y of this transform is the base for the drop height, the height label and the
        /// start position.
        /// </summary>
        [SerializeField]
        Transform m_GroundTrs;
        /// <summary>
        /// 碰撞器
        /// </summary>
        [SerializeField]
        CircleCollider2D m_Collider2D;
        [SerializeField]
        SpriteRenderer m_Sprite;
        [SerializeField]
        TextMesh m_TxtTrans;
        [SerializeField]
        Transform m_ShadowTrs;
        [SerializeField]
        Transform m_Body;

        Pipe m_Pipe;

        /// <summary>
        /// Holds the pipe's face sprite to put back after the collision face has been shown.
        /// </summary>
        Sprite m_TempFaceSprite;//状态
        Sprite m_DownSprite;


        /// <summary>
        /// Cap on vertical speed in both directions. It is reset to m_MaxSpeed by ResetHeight and
        /// the skill updates, and lowered by m_SlowDownRate on each bounce without auto-jump.
        /// </summary>
        float m_SpeedLimitUp;//速度上限
        float m_CurrentSpeedY;//速度大小
        float m_CurrentScale;//大小

        bool m_IsStart;//是否已开始
        int m_RotateDirection = 1;//旋转方向

        /// <summary>
        /// Drop height in world units: the displayed distance times 0.013.
        /// </summary>
        float m_MaxDistance;//最大距离
        double m_Score;//分数设置
        float m_MaxSpeed;//最大速度
        bool m_AutoJump;//自动跳跃机制
        float m_PowerRate;//能量倍率
        float m_SpeedUp;//速度倍数
        float m_RadiusMax;//最大范围扩展
        /// <summary>
        /// Bounces without auto-jump since the last reset. Each one lowers the score by 1%.
        /// </summary>
        int m_JumpCount;//跳动的次数
        int m_HeightCount;//每10级增加的高度层数
        ParticleSystem m_EffectFireObj;//火焰的特效
        Transform m_EffectFireChild;
        int m_id;
        bool m_IsGuide;
	/// <summary>
	/// Counts strong bounces. On the fourth, the pipe face switches to the collision sprite.
	/// </summary>
	private int m_downtimes;
    private float m_SlowDownRate;
    private bool m_IsClick;
    /// <summary>
    /// Stays -1 until ClickJump posts a timer. ClickJump cancels only when this is above 0.
    /// </summary>
    private int m_ClickTimerId;//计时器的id
    int m_AudioId;

    /// <summary>
    /// UpdateData must run before ResetHeight, because ResetHeight reads the m_MaxDistance and
    /// m_MaxSpeed it computes. m_SpeedUp is set to 1 first, so that speed uses normal gravity until
    /// CheckAllSkill applies SpeedUp.
    /// </summary>
    public void Init(PipeData data, Pipe pipe)
        {
            m_id = data.id;
            m_IsClick = false;
            m_ClickTimerId = -1;
            m_IsGuide = false;
            m_AutoJump = false;
            m_PowerRate = 1;
            m_SpeedUp = 1;
            m_RadiusMax = 1;
            m_JumpCount = 0;
            m_HeightCount = 0;
            m_ShadowTrs.localScale = Vector3.zero;
            m_Pipe = pipe;
            ResLoader loader = ResLoader.Allocate("DownSprite");
            m_DownSprite = loader.LoadSync("game-expression-pengzhuang") as Sprite;
            UpdateData(m_id);
            ResetHeight();
            // A first pipe at level 0 starts on the ground. Otherwise a random height up to the
            // top replaces the position ResetHeight just set.
            if (DataClassHandler<GameData>.data.gardenData.pipeDataList[0].level == 0)
            {
                transform.localPosition = new Vector3(0, m_GroundTrs.transform.position.y, 0);
            }
            else
            {
                transform.localPosition = new Vector3(0, UnityEngine.Random.Range(0, m_MaxDistance + m_GroundTrs.transform.position.y), 0);
            }
            CheckAllSkill();
            m_IsStart = true;
        }
        void Update()
        {
            SetEffectDirection();
            SetShadow();
        }
        /// <summary>
        /// Keeps only vertical motion: x velocity is zeroed each step. Example: cap 8 and velocity
        /// -10 give -8.
        /// </summary>
        void FixedUpdate()
        {
            if (m_IsStart)
            {
                m_CurrentSpeedY = m_Rigidbody.velocity.y;
                m_CurrentSpeedY = Mathf.Clamp(m_CurrentSpeedY, -m_SpeedLimitUp, m_SpeedLimitUp);
                m_Rigidbody.velocity = new Vector2(0, m_CurrentSpeedY);
            }

        }
        void OnCollisionEnter2D(Collision2D other)
        {
            m_AudioId = TMonoSingleton<AudioMgr>.S.PlaySoundShoot(TDConstTable.QueryString<ConstType>(ConstType.SOUND_BENG,string.Empty));
            TMonoSingleton<AudioMgr>.S.SetVolume(m_AudioId, 0.4f);

            // A strong bounce is one whose vertical velocity is above half of m_MaxSpeed. It uses
            // the larger slow-down rate and plays the ground effect and squash. Weaker bounces use
            // the smaller rate.
            if (m_Rigidbody.velocity.y > m_MaxSpeed / 2)
            {
                m_SlowDownRate = TDConstTable.QueryFloat<ConstType>(ConstType.SLOWDOWN_RATE_MAX, 0);
                TMonoSingleton<EffectContol>.S.PlayEffect(m_GroundTrs.transform, Vector3.zero, "Effect_ground");
                // The current face is saved only when nothing is saved yet or the pipe is not
                // already showing the collision sprite, so the collision sprite is never stored as
                // the face to restore.
                if(m_TempFaceSprite==null|| m_Pipe.GetFaceSprite.sprite.name!= m_DownSprite.name)
                {
                    m_TempFaceSprite = m_Pipe.GetFaceSprite.sprite;
                }
                // Stops any running tween on the transform so the new squash starts from the scale
                // read next.
                transform.DOKill();
                var scale = transform.localScale;
                m_downtimes++;
                if(m_downtimes>=4)
                {
                    m_Pipe.GetFaceSprite.sprite = m_DownSprite;
                    m_Pipe.GetFaceSprite.transform.localScale = Vector3.one * 1.3f;
                }               
                // Squashes by +0.3 x and -0.3 y over 0.1 s, then returns to the saved scale. After
                // the fourth strong bounce, the counter resets and the face restore is posted to
                // the Timer with 1.5f.
                transform.DOScale(scale + new Vector3(0.3f, -0.3f, 0), 0.1f).OnComplete(() =>
                {
                    if(m_downtimes >= 4) {
                        m_downtimes = 0;
                        TMonoSingleton<Timer>.S.Post2Really((i) => {
                            m_Pipe.GetFaceSprite.sprite = m_TempFaceSprite;
                            m_Pipe.GetFaceSprite.transform.localScale = Vector3.one;
                        }, 1.5f, 1);

                    }
                    transform.DOScale(scale, 0.1f);
                });
            }
            else
            {
                m_SlowDownRate = TDConstTable.QueryFloat<ConstType>(ConstType.SLOWDOWN_RATE_MIN, 0);
            }
            // A ball that is already at rest gets no score from a contact.
            if (m_Rigidbody.velocity.y != 0)
            {
                
                Score();
            }
            // Example: cap 10 and rate 2 mean the fifth manual bounce brings the cap to 0, which
            // freezes the ball until something relaunches it. With auto-jump, every bounce sends
            // it back up at full speed and clears the score penalty.
            if (!m_AutoJump)
            {
                m_JumpCount++;
                m_SpeedLimitUp -= m_SlowDownRate;
                if (m_SpeedLimitUp <= 0)
                {
                    m_SpeedLimitUp = 0;
                    m_Rigidbody.velocity = Vector2.zero;
                    m_Rigidbody.simulated = false;
                }
            }
            else
            {
                m_JumpCount = 0;
                m_Rigidbody.velocity = new Vector2(0, m_MaxSpeed);
            }            
        }

        void Rotate()
        {
            m_Body.DOKill();
            // Adds a random turn of 20 to 39 whole degrees (the int Range excludes 40) in the
            // current direction, tweened over 6 s with OutCubic.
            m_Body.DOLocalRotate(m_Body.localEulerAngles+new Vector3(0, 0, UnityEngine.Random.Range(20,40))*m_RotateDirection, 6, RotateMode.Fast).SetEase(Ease.OutCubic);
            Debug.Log(m_Body.localEulerAngles.z);
            if(m_Body.localEulerAngles.z>=-90f|| m_Body.localEulerAngles.z<=90f)
            {
                m_RotateDirection = m_RotateDirection * -1;
            }
        }
        /// <summary>
        /// 触地后计分
        /// </summary>
        void Score()
        {
            ScoreTextHandler textHandler = WorldUIPanel.S.AllocateScoreText(transform);
            // Score is m_Score × (1 − 0.01 × m_JumpCount) × power × radius, rounded by "#0".
            // Example: 200 × 0.9 × 2 × 1 = 360 at jump count 10. The count rises only after this
            // call, so the first bounce after a reset is not reduced.
            BigInteger score = new BigInteger((m_Score * (1f- m_JumpCount * 0.01f) * m_PowerRate * m_RadiusMax).ToString("#0"));

            // At 100 or more counted bounces the factor reaches zero or goes negative, so the
            // score is floored at 1.
            score = score < 1 ? 1 : score;
            textHandler.Show(score);
            // The same amount goes to player experience and to this pipe's statistics.
            PlayerInfoMgr.AddExps(score);
            DataClassHandler<GameData>.data.gardenData.pipeDataList[m_id].AddStatistics(score);
        }
        /// <summary>
        /// 重置高度
        /// </summary>
        public void ResetHeight()
        {
            // Simulation is off while the ball is moved to the top, then turned back on so it
            // falls freely. The cap and the jump penalty are reset as well.
            m_Rigidbody.simulated = false;
            m_Rigidbody.velocity = Vector2.zero;
            transform.localPosition = new Vector3(0, m_MaxDistance + m_GroundTrs.transform.position.y, 0);
            m_SpeedLimitUp = m_MaxSpeed;
            m_Rigidbody.simulated = true;
            m_JumpCount = 0;
        }
        /// <summary>
        /// 技能状态检测
        /// </summary>
        public void OnSkillEffect(SkillType type)
        {
            CheckSkillStatus(type);
        }

        /// <summary>
        /// Runs at Init and when the click boost ends. AutoJump runs before SpeedUp, so any
        /// relaunch it makes uses the m_MaxSpeed already in place, and SpeedUp then sets the cap
        /// again.
        /// </summary>
        void CheckAllSkill()
        {
            CheckSkillStatus(SkillType.AutoJump);
            CheckSkillStatus(SkillType.PowerUp);
            CheckSkillStatus(SkillType.RadiusMax);
            CheckSkillStatus(SkillType.SpeedUp);
        }

        void CheckSkillStatus(SkillType type)
        {
            switch (type)
            {
                case SkillType.AutoJump:
                    m_AutoJump = TSingleton<GardenMgr>.S.autoJump;
                    m_SpeedLimitUp = m_MaxSpeed;
                    // Relaunches only a ball that is at rest below local y 0 and not held by
                    // StopJump. Simulation is turned back on because manual bounces may have
                    // turned it off.
                    if (m_Rigidbody.velocity.y == 0)
                    {
                        if (transform.localPosition.y < 0)
                        {
                            if(!m_IsGuide)
                            {
                                m_Rigidbody.simulated = true;
                                m_Rigidbody.velocity = new Vector2(0, m_SpeedLimitUp);
                            }
                        }
                    }
                    break;
                case SkillType.PowerUp:
                    m_PowerRate = TSingleton<GardenMgr>.S.powerRate;
                    if (m_PowerRate > 1)
                    {
                        PlayFireEffect();
                    }
                    else
                    {
                        RecycleFireEffect();
                    }
                    break;
                case SkillType.RadiusMax:
                    // The bomb effect plays only when the radius rate changes. The skill's scale
                    // is used above 1, otherwise the level scale, and the squash tween is killed
                    // first so it cannot overwrite the new scale.
                    if (m_RadiusMax!=TSingleton<GardenMgr>.S.radiusMaxRate)
                    {
                        TMonoSingleton<EffectContol>.S.PlayEffect(transform, Vector3.zero, "Effect_Bomb");
                    }
                    m_RadiusMax = TSingleton<GardenMgr>.S.radiusMaxRate;
                    var scales = m_RadiusMax > 1 ? m_RadiusMax : m_CurrentScale;
                    transform.DOKill();
                    transform.localScale = Vector3.one * scales;
                    break;
                case SkillType.SpeedUp:
                    m_SpeedUp = TSingleton<GardenMgr>.S.speedRate;
                    // Stronger gravity comes with a recomputed launch speed, so the ball still
                    // reaches the same height.
                    m_Rigidbody.gravityScale = m_SpeedUp;
                    m_MaxSpeed = UnityExtensions.GetVelocity(Physics2D.gravity.y * m_SpeedUp, m_MaxDistance);
                    m_SpeedLimitUp = m_MaxSpeed;
                    break;
            }
          

        }
        /// <summary>
        /// 点击跳跃
        /// </summary>
        public void ClickJump()
	    {
             // A restore still pending from an earlier click is cancelled and skills are restored
             // at once, so only the newest click's timer is running.
             if(m_ClickTimerId>0)
	       {
                TMonoSingleton<Timer>.S.Cancel(m_ClickTimerId);
                OnResetStatus(0);
            }
            m_IsClick = true;
            m_AutoJump = true;
            m_SpeedLimitUp = m_MaxSpeed;
            if (m_Rigidbody.velocity.y == 0)
            {
                // A ball at rest below zero is dropped again from the top.
                if (transform.localPosition.y < 0)
                {
                    ResetHeight();                    
                }
            }

            // Example: speedRate 1 and clickCount 2 give 1 × (1 + 1) = 2 times gravity.
            m_SpeedUp = TSingleton<GardenMgr>.S.speedRate*( 1f + TSingleton<GardenMgr>.S.clickCount * 0.5f);
            m_Rigidbody.gravityScale = m_SpeedUp;
            m_MaxSpeed = UnityExtensions.GetVelocity(Physics2D.gravity.y * m_SpeedUp, m_MaxDistance);
            m_SpeedLimitUp = m_MaxSpeed;

            // After the timer fires, OnResetStatus puts auto-jump and speed back to the GardenMgr
            // values.
            m_ClickTimerId=TMonoSingleton<Timer>.S.Post2Really(OnResetStatus, 1, 1);


        }

        void OnResetStatus(int count)
        {
            CheckAllSkill();
        }

        public float GetHeight()
        {
            return m_MaxDistance;
        }
        //更新数据
        public void UpdateData(int id)
        {
            // Row 1 of the upgrade table drives score and row 0 drives height. The score is the
            // initial value scaled by UnityExtensions.GetPowNumber of (1 + upData) and the level.
            int level = DataClassHandler<GameData>.data.gardenData.pipeDataList[id].level;
            Dictionary<int, TDBallUpgrade> typeBallAttrs = TDBallUpgradeTable.GetTypeUpgrades(id);
            //计算出角色的相关属性值
            m_Score = Helper.String2Double(typeBallAttrs[1].initData) * UnityExtensions.GetPowNumber(1 + typeBallAttrs[1].upData, level);
            // Height grows once every 10 levels. Example: level 25 gives 2 steps. With init 100,
            // upData 20 and limit 500 that is 140, or 1.82 world units.
            m_HeightCount = level / 10;
            float moreDistance = Helper.String2Int(typeBallAttrs[0].initData) ;
            moreDistance += m_HeightCount * typeBallAttrs[0].upData;
            moreDistance = Mathf.Clamp(moreDistance, 0, typeBallAttrs[0].limitData);
            m_MaxDistance = moreDistance * 0.013f;
            // Launch speed follows the new height, so the ball bounces up to it.
            m_MaxSpeed = UnityExtensions.GetVelocity(Physics2D.gravity.y * m_SpeedUp, m_MaxDistance);
            m_SpeedLimitUp = m_MaxSpeed;
            // The label shows the unscaled distance, one unit above the top of the drop.
            m_TxtTrans.text = string.Format("{0}", moreDistance);
            m_TxtTrans.transform.localPosition = new Vector3(0, m_MaxDistance + m_GroundTrs.transform.position.y + 1, 0);
            //判断小球的等级然后判断小球相关属性和特效效果
            m_CurrentScale = level * 0.005f + 0.9f;
            m_CurrentScale = Mathf.Clamp(m_CurrentScale, 0.7f, 1.5f);
            // Skipped when m_RadiusMax is 2 or more, so the skill's size is kept.
            if (m_RadiusMax < 2)
            {
                transform.localScale = Vector3.one * m_CurrentScale;
            }
        }
        void PlayFireEffect()
        {
            // Allocates the pooled flame only once. Further calls do nothing while it is attached.
            if (m_EffectFireObj == null)
            {
                m_EffectFireObj = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("Effect_Fire").GetComponent<ParticleSystem>();
                m_EffectFireObj.transform.SetParent(transform);
                m_EffectFireObj.transform.localPosition = new Vector3(0, 0.16f, 0);
                m_EffectFireObj.transform.localScale = new Vector3(1, 0, 1);
                m_EffectFireChild = m_EffectFireObj.transform.Find("Sparkles");
            }
        }
        void RecycleFireEffect()
        {
            if (m_EffectFireObj != null)
            {
                TMonoSingleton<GameObjectPoolMgr>.S.Recycle(m_EffectFireObj.gameObject);
                // Clearing the reference lets a later PowerUp allocate a new flame.
                m_EffectFireObj = null;
            }
        }
        void SetEffectDirection()
        {
            if (m_EffectFireObj != null)
            {
                var main = m_EffectFireObj.main;
                var shape = m_EffectFireObj.shape;
                // While rising, the flame sits below the ball and is turned 180 degrees. While
                // falling, it sits above.
                if (m_Rigidbody.velocity.y > 0)
                {
                    main.startRotation = 3.17f;
                    shape.rotation = new Vector3(180, 0, 0);
                    m_EffectFireChild.transform.localRotation = Quaternion.Euler(new Vector3(180, 0, 0));
                    m_EffectFireObj.transform.localPosition = new Vector3(0, -0.16f, 0);
                }
                else
                {
                    main.startRotation = 0;
                    shape.rotation = new Vector3(-180, 0, 0);
                    m_EffectFireChild.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    m_EffectFireObj.transform.localPosition = new Vector3(0, 0.16f, 0);
                }
            }
        }
        void SetShadow()
        {
            // The shadow grows as the ball nears it. Example: a gap of 2.6 gives 1 − 0.5 = 0.5,
            // times m_RadiusMax. At a gap of 5.2 or more, the last scale is kept.
            if (transform.position.y - m_ShadowTrs.position.y < 5.2f)
            {
                float per = 1 - (transform.position.y - m_ShadowTrs.position.y) / 5.2f;
                m_ShadowTrs.localScale = Vector3.one * per * m_RadiusMax;
            }
        }

        public void StopJump(bool stop)
        {
            // While held, physics is off and the AutoJump skill does not relaunch the ball.
            m_IsGuide = stop;
            m_Rigidbody.simulated = !stop;
        }
    }
}
