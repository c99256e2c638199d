using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// World-space texts over the balls, taken from the pool.
    /// </summary>
    public class WorldUIPanel : TMonoSingleton<WorldUIPanel>
    {
        public ScoreTextHandler AllocateScoreText(Transform target)
        {
            GameObject go = GameObjectPoolMgr.S.Allocate("ScoreText");
            go.transform.SetParent(transform, false);
            ScoreTextHandler handler = go.GetComponent<ScoreTextHandler>();
            handler.SetTarget(target);
            return handler;
        }
    }

    public class ScoreTextHandler : MonoBehaviour
    {
        [SerializeField]
        private Text m_TxtScore;
        private Transform m_Target;

        public void SetTarget(Transform target)
        {
            m_Target = target;
        }

        /// <summary>
        /// Shows "+N" over the target, floats it up, then goes back to the pool.
        /// </summary>
        public void Show(BigInteger score)
        {
            m_TxtScore.text = "+" + StringHelper.FormatBigMoney(score);
            transform.position = m_Target.position + new Vector3(0, 0.5f, 0);
            transform.DOMoveY(transform.position.y + 1, 0.5f).OnComplete(() =>
            {
                GameObjectPoolMgr.S.Recycle(gameObject);
            });
        }
    }

    public class EffectContol : TMonoSingleton<EffectContol>
    {
        /// <summary>
        /// Plays a pooled effect at the offset under the parent and recycles it after a second.
        /// </summary>
        public void PlayEffect(Transform parent, Vector3 offset, string effectName)
        {
            GameObject effect = GameObjectPoolMgr.S.Allocate(effectName);
            effect.transform.SetParent(parent, false);
            effect.transform.localPosition = offset;
            TMonoSingleton<Timer>.S.Post2Really((i) =>
            {
                GameObjectPoolMgr.S.Recycle(effect);
            }, 1, 1);
        }
    }

    public class CameraControl : TMonoSingleton<CameraControl>
    {
        public Camera gameplayCamera
        {
            get { return Camera.main; }
        }
    }
}
