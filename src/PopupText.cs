/*
 * Floating text that animates once and then destroys itself. After instantiating it, callers set
 * the text, colour, delay and mode. Start reads the mode and builds a DOTween animation, so those
 * setters must run before Start, which Unity calls before the object's first frame update. Awake
 * caches the text component that the setters write to.
 */
using UnityEngine;
using RTLTMPro;
using DG.Tweening;

public class PopupText : MonoBehaviour
{
    /// <summary>
    /// Both values are seconds. The delay defaults to 0.3 and SetDelay can change it before Start.
    /// </summary>
    private float m_fadeDuration = 0.2f;
    private float m_delay = 0.3f;

    private RTLTextMeshPro m_text;
    private UIHelper.PopupMode m_mode;

    void Awake()
    {
        m_text = GetComponent<RTLTextMeshPro>();
    }

    void Start()
    {
        switch (m_mode)
        {
            case UIHelper.PopupMode.Normal:

                // Normal mode waits m_delay, then fades over 0.2 s. With the defaults, the text is
                // gone after 0.5 s.
                m_text.DOFade(0, m_fadeDuration).SetDelay(m_delay).OnComplete(() =>
                {
                    Destroy(gameObject);
                });
                break;

            case UIHelper.PopupMode.WithSlideUp:
                var slideUpSequence = DOTween.Sequence();
                // DOMoveY targets an absolute world Y, not an offset. The text travels to y = 1,
                // then fades while moving on to y = 2.
                slideUpSequence.Append(m_text.transform.DOMoveY(1f, m_delay).SetEase(Ease.OutCirc));
                slideUpSequence.Append(m_text.DOFade(0, m_fadeDuration).OnComplete(() =>
                {
                    Destroy(gameObject);
                }));
                slideUpSequence.Join(m_text.transform.DOMoveY(2f, m_fadeDuration).SetEase(Ease.InCirc));
                slideUpSequence.OnComplete(() =>
                {
                    Destroy(gameObject);
                });
                slideUpSequence.Play();
                break;

            case UIHelper.PopupMode.ZoomOutIn:
                // Two yoyo loops scale the text up to 1.5 over 0.15 s and back down, 0.3 s in
                // total. This mode ignores m_delay.
                m_text.transform.DOScale(1.5f, 0.15f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
                {
                    Destroy(gameObject);
                });

                break;
            case UIHelper.PopupMode.MoveUp:
                var moveUpSequence = DOTween.Sequence();
                // Joined tweens run in parallel. The rise is relative, one unit over 5 × m_delay
                // (1.5 s by default). The fade starts after m_delay and ends at 0.5 s.
                moveUpSequence.Join(m_text.transform.DOMoveY(m_text.transform.position.y + 1f, m_delay * 5f));
                moveUpSequence.Join(m_text.DOFade(0, m_fadeDuration).SetDelay(m_delay).OnComplete(() =>
                {
                    Destroy(gameObject);
                }));
                moveUpSequence.OnComplete(() =>
                {
                    Destroy(gameObject);
                });
                moveUpSequence.Play();
                break;
            // Any other mode starts no tween, and the object stays in place.
            default:
                break;
        }
    }

    // PUBLIC _________________________________________________________
    public void SetColor(Color color)
    {
        m_text.color = color;
    }
    public void SetDelay(float delay)
    {
        m_delay = delay;
    }
    public void SetText(string text)
    {
        m_text.text = text;
    }
    public void SetMode(UIHelper.PopupMode mode)
    {
        m_mode = mode;
    }
}
