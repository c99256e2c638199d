/*
 * Holds a ball and its face. Init sets the face from the ball table's icon for the pipe id, then
 * gives the ball the data and this pipe.
 */
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    public class Pipe : MonoBehaviour
    {
        [SerializeField]
        private Ball m_Ball;
        [SerializeField]
        private SpriteRenderer m_Face;

        public Ball ball
        {
            get { return m_Ball; }
        }

        public SpriteRenderer GetFaceSprite
        {
            get { return m_Face; }
        }

        public void Init(PipeData data)
        {
            m_Face.sprite = ResLoader.Allocate("FaceSprite").LoadSync(TDBallTable.GetData(data.id).icon) as Sprite;
            m_Ball.Init(data, this);
        }
    }
}
