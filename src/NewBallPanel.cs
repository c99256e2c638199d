/*
 * Announces a newly unlocked ball by showing its unlock icon with pooled star and shine effects,
 * then flying the icon toward the place where the new ball will appear in the garden, and closing.
 * The flight starts after a 4 second wait or when the confirm button is pressed, whichever comes
 * first. The callback passed on open is invoked when the panel closes, and the pooled effects are
 * returned to the pool at that point.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using Qarth;
using SydaTia.Game;

public class NewBallPanel : AbstractPanel
{
    [SerializeField]
    private Image m_icon;
    private Vector3 m_iconscale;
    private Vector3 m_iconpos = Vector3.zero;
    [SerializeField]
    private Button m_ConfirmBtn;
    private Camera m_Camera;
    public float m_movetime = 1.5f;
    private Vector3 m_newBallpos;
    private Vector2 m_ballscreenposition;
    private Vector2 m_toPosition;
    private GameObject m_EffectStar;
    private GameObject m_EffectShine;
    private System.Action m_CallBack;

    ResLoader m_Load;

    protected override void OnUIInit()
    {
        base.OnUIInit();
        m_Load = ResLoader.Allocate("sprite");
        m_ConfirmBtn.onClick.AddListener(OnButtonClick);
        m_Camera = CameraControl.S.gameplayCamera;
        // Caches the icon's layout position and scale only once, so that later opens can undo the
        // flight tween that moved and rescaled it.
        if (m_iconpos == Vector3.zero)
        {
            m_iconpos = m_icon.transform.position;
            m_iconscale = m_icon.transform.localScale;
        }
    }
    protected override void OnOpen()
    {
        LoadEffect();
        m_icon.transform.localScale = m_iconscale;
        m_icon.transform.position = m_iconpos;

        // Ball slots are 2.5 world units apart along x and are indexed by the current pipe count;
        // with 3 pipes the target is (7.5, 0, 0).
        m_newBallpos = new Vector3(2.5f * GardenMgr.S.Pipes.Count, 0, 0);
        m_icon.sprite = m_Load.LoadSync(TDBallTable.GetData(GardenMgr.S.Pipes.Count).unlockIcon) as Sprite;

        ChangeUI(true);
        StartCoroutine("WaitForMove");
    }

    protected override void OnPanelOpen(params object[] args)
    {
        m_CallBack = args[0] as System.Action;
    }

    void LoadEffect()
    {
        m_EffectStar = GameObjectPoolMgr.S.Allocate("Effect_Star");
        m_EffectStar.transform.SetParent(m_icon.transform);
        m_EffectStar.transform.localPosition = Vector3.zero;
        m_EffectStar.transform.localScale = Vector3.one;
        m_EffectShine = GameObjectPoolMgr.S.Allocate("Effect_Shine");
        m_EffectShine.transform.SetParent(m_icon.transform);
        m_EffectShine.transform.localPosition = Vector3.zero;
        m_EffectShine.transform.localScale = Vector3.one;
    }

    protected override void OnClose()
    {
        m_CallBack.Invoke();
        if (m_EffectStar!=null)
        {
            GameObjectPoolMgr.S.Recycle(m_EffectStar);
        }
        if (m_EffectShine!=null)
        {
            GameObjectPoolMgr.S.Recycle(m_EffectShine);
        }
    }

    void OnOverMove()
    {
        CloseSelfPanel();
    }

    IEnumerator WaitForMove()
    {
        yield return new WaitForSeconds(4f);
       
        ChangeUI(false);

        m_ballscreenposition = Camera.main.WorldToScreenPoint(m_newBallpos);
        // Turns the screen point into an offset from the screen centre and uses it as the icon's
        // local target; on a 1080x1920 screen, a ball at screen (700, 900) gives (160, -60).
        m_toPosition = m_ballscreenposition - new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        m_icon.transform.DOLocalMove(m_toPosition, m_movetime).OnComplete(OnOverMove);
        m_icon.transform.DOScale(Vector3.one, m_movetime);
    }

    private void ChangeUI(bool active)
    {
        m_ConfirmBtn.gameObject.SetActive(active);
    }

    private void OnButtonClick()
    {
        // Stopping by name matches the name-based StartCoroutine in OnOpen, so the timed flight
        // cannot start a second tween after this one.
        StopCoroutine("WaitForMove");
        ChangeUI(false);

        m_ballscreenposition = Camera.main.WorldToScreenPoint(m_newBallpos);
        m_toPosition = m_ballscreenposition - new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        m_icon.transform.DOLocalMove(m_toPosition, m_movetime).OnComplete(OnOverMove);
        m_icon.transform.DOScale(Vector3.one, m_movetime);
    }
}
