/*
 * Menu button whose sprite follows Selected: true shows SprSelected, false SprUnselected. A
 * mouse-down calls mainMgr.ShowMSkill only while the button is unselected, and the sprite changes
 * only through Selected.
 */
using UnityEngine;

public class MenuBtnSkill : MonoBehaviour
{
    private MainMgr mainMgr;

    public Sprite SprUnselected;
    public Sprite SprSelected;
    private SpriteRenderer _spriteRenderer;
    public bool isSelected;

    void Awake()
    {
        mainMgr = FindObjectOfType<MainMgr>();
        // Needs a SpriteRenderer on the same object; without one, Selected throws.
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }


    private void SpriteChange()
    {
        if (isSelected)
        {
            _spriteRenderer.sprite = SprSelected;
        }
        else
        {
            _spriteRenderer.sprite = SprUnselected;
        }
    }

    public void Selected(bool flag)
    {
        isSelected = flag;

        SpriteChange();
    }


    private void OnMouseDown()
    {
        if (!isSelected)
        {
            mainMgr.ShowMSkill();
        }
    }
}
