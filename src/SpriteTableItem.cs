/*
 * Represents one cell of a SpriteTable: its type, its margins, and the layout state that the table
 * writes (digit, width and active flag). Init finds the UISprite, and any AutoNguiSpriteAnim, on
 * targetTransform, or on the item's own transform when none is set. Finding an animation marks the
 * item as animated. The lookup happens only once, but every Init call hides the item's own
 * GameObject.
 */
using UnityEngine;

public class SpriteTableItem : MonoBehaviour {
	
	public enum ItemType
	{
		Number,
		Comma,
		Icon,
		None
	}
	
	public ItemType Type = ItemType.Number;
	
	// is fiexed margin (default = false)
	public bool FixedMargin = false;
	
	// left, right margins
	public float LeftMargin = 0f;
	
	public float RightMargin = 0f;
	
	//	에니메이션 유무
	bool m_isAnimation = false;
	
	public bool IsAnimation {
		get { return m_isAnimation; }
	}
	
	UISprite spriteImage = null;
	public UISprite SpriteImage {
		get { return spriteImage; }
		set { spriteImage = value; }
	}
	
	AutoNguiSpriteAnim spriteAnim = null;
	public AutoNguiSpriteAnim SpriteAnim {
		get { return spriteAnim; }
		set { spriteAnim = value; }
	}
	
	bool m_isActive = false;
	public bool IsActive {
		get { return m_isActive; }
		set { m_isActive = value; }
	}
	
	int m_singleDigit = 0;
	public int SingleDigit {
		get { return m_singleDigit; }
		set { m_singleDigit = value; }
	}
	
	float m_width = 0f;
	public float Width {
		get { return m_width; }
		set { m_width = value; }
	}
	
	public Transform targetTransform = null;

	bool m_isInit = false;

	public void Init()
	{
		if( !m_isInit ) {
			if( ! targetTransform ){
				targetTransform = transform;
			}
			
			spriteImage = targetTransform.GetComponent<UISprite>();
			
			spriteAnim = targetTransform.GetComponent<AutoNguiSpriteAnim>();

			// The animation component is optional; without it, SpriteTable's scoring passes over
			// this item and SpriteAnim stays null.
			if( spriteAnim )
			{
				m_isAnimation = true;
			}
			m_isInit = true;
		}
		
		// This runs on every Init call, not just the first, so the item stays hidden until
		// SpriteTable activates it.
		m_isActive = false;
		gameObject.SetActive( false );
	}
}
