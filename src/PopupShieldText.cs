using UnityEngine;
using RTLTMPro;
using DG.Tweening;

/// <summary>
/// Floating damage text for a reduced hit (resistant or shielded enemy): the prefab shows the text
/// beside a shield icon. It rises in MoveUp mode, fades after a short delay and destroys itself.
/// </summary>
public class PopupShieldText : MonoBehaviour
{
    private float m_fadeDuration = 0.2f;
    private float m_delay = 0.3f;

    private RTLTextMeshPro m_text;
    private UIHelper.PopupMode m_mode;

    void Awake()
    {
        m_text = GetComponentInChildren<RTLTextMeshPro>();
    }

    /// <summary>
    /// Like PopupText, the animation starts here, so SetMode must be called before the first frame.
    /// </summary>
    void Start()
    {
        if (m_mode == UIHelper.PopupMode.MoveUp)
        {
            transform.DOMoveY(transform.position.y + 1f, m_delay * 5f);
        }
        m_text.DOFade(0, m_fadeDuration).SetDelay(m_delay).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

    public void SetColor(Color color)
    {
        m_text.color = color;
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
