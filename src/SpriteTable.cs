/*
 * Lays out a row of sprite items that displays a number, with digits placed from the ones place
 * leftward, plus optional icon items. The row is aligned around the object's original position.
 * SetNumber sets each Number item's digit sprite and places items by walking right to left, adding
 * each item's width or margins into posX; ShowIcon does the same for the first n icon items.
 * Number items are activated later, in Update: _UpdateNumberListActive applies the IsActive flags
 * once per SetNumber, and if IsPlayAnimation is set it starts scoring. During scoring,
 * _UpdateScoring stops each item's animation one at a time, while _UpdateNumPosition re-lays out
 * the active items every frame. _init runs lazily, from Awake or from the first Set call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SpriteTable : MonoBehaviour {
	
	public enum Align{
		Left,
		Right,
		Center
	}

	public List<SpriteTableItem> spriteItemArray = new List<SpriteTableItem>();
	/// <summary>
	/// Holds the Icon-type items in list order and is filled by _init; ShowIcon indexes into this
	/// list, not into spriteItemArray.
	/// </summary>
	List<SpriteTableItem> spriteIconItemArray = new List<SpriteTableItem>();
	
	public string strSpriteNumNamePrefix = "score_num_";
	
	public string strSpriteNumNamePostfix = String.Empty;
	
	public Align align = Align.Center;
	
	public float WidthRate = 1f;
	
	int m_num = 0;
	public int Num {
		get { return m_num; }
	}
	
	float m_totalWidth = 0;
	public float TotalWidth {
		get { return m_totalWidth; }
	}

	bool m_isUpdate = false;

	bool m_isNumberSet = false;

	public bool IsPlayAnimation = false;

	bool m_isScoring = false;
	public bool IsScoring {
		get { return m_isScoring; }
	}

	float m_scoringTimer = 0;
	float m_scoringTime = 0.4f;
	int m_scoringIndex = 0;
	
	public float xScale = 1f;
	
	Vector3 defaultLocalPosition = Vector3.zero;

	bool m_isInited = false;

	public void Awake()
	{
		if( !m_isInited ) {
			_init (); 
		}
	}

	private void _init(){
		for( int i = 0; i < spriteItemArray.Count; i++ )
		{
			spriteItemArray[i].Init();
			
			if( spriteItemArray[i].Type == SpriteTableItem.ItemType.Icon )
			{
				spriteIconItemArray.Add( spriteItemArray[i] );
			}
		}
		
		// The position is captured once, and each alignment adds its offset to it, so repeated Set
		// calls do not drift.
		defaultLocalPosition = transform.localPosition;

		m_isInited = true;
	}

	public void ShowIcon(int n)
	{
		if( !m_isInited ) {
			_init ();
		}

		// n equal to the icon count shows every icon; n of 0 hides all icons and leaves the total
		// width at 0.
		if( n < 0 || n > spriteIconItemArray.Count )
		{
			return;
		}
		
		for( int i = 0; i < spriteIconItemArray.Count; i++ )
		{
			spriteIconItemArray[i].IsActive = false;
			spriteIconItemArray[i].gameObject.SetActive( false );
		}
		
		m_totalWidth = 0f;
		
		float posX = 0f;
		SpriteTableItem lastItem = null;
		float firstItemWidth = 0f;
		
		// Walks from index n-1 down to 0, so item n-1 sits nearest the origin and index 0 ends up
		// leftmost.
		for( int i = n - 1; i >= 0 ; i-- )
		{
			spriteIconItemArray[i].Width = spriteIconItemArray[i].SpriteImage.GetAtlasSprite().width * WidthRate;
			
			spriteIconItemArray[i].IsActive = true;
			
			spriteIconItemArray[i].gameObject.SetActive( true );
			
			// An item without a fixed margin takes half its width on each side of its centre.
			// Example: widths 20 then 30 put the first centre at -10 and the second at -35, for a
			// total of 50.
			if( !spriteIconItemArray[i].FixedMargin )
			{
				posX += spriteIconItemArray[i].Width/2f;
			}
			else 
			{
				posX += spriteIconItemArray[i].RightMargin;
			}			
			
			spriteIconItemArray[i].transform.localPosition = new Vector3( -posX, spriteIconItemArray[i].transform.localPosition.y, spriteIconItemArray[i].transform.localPosition.z );
			
			if( !spriteIconItemArray[i].FixedMargin )
			{
				posX += spriteIconItemArray[i].Width/2f;
			}
			else 
			{
				posX += spriteIconItemArray[i].LeftMargin;
			}			
			
			lastItem = spriteIconItemArray[i];
			
			if( firstItemWidth == 0f )
			{
				firstItemWidth = spriteIconItemArray[i].Width;
			}
		}
		
		if( lastItem != null && lastItem.FixedMargin )
		{
			// For a fixed-margin last item, the trailing LeftMargin is swapped for half its width,
			// so the total ends at that item's left edge.
			m_totalWidth = posX - lastItem.LeftMargin + lastItem.Width/2f;
		}
		else 
		{
			m_totalWidth = posX;
		}
		
		float posTmpX = 0f;
		
		// Items sit at negative x, so every alignment shifts the whole table right by a positive
		// offset, scaled by xScale. Right uses half the first item's width, Center uses half the
		// total, and Left uses the total minus half the last item's width.
		switch( align )
		{
		case Align.Right:
			posTmpX = firstItemWidth/2f;
			transform.localPosition = new Vector3( posTmpX*xScale + defaultLocalPosition.x, transform.localPosition.y, transform.localPosition.z );
			break;
			
		case Align.Center:
			transform.localPosition = new Vector3( m_totalWidth/2f*xScale + defaultLocalPosition.x, transform.localPosition.y, transform.localPosition.z ); 
			break;
			
		case Align.Left:
			// lastItem is null when n is 0, and then no half width is taken off.
			posTmpX = lastItem != null ? lastItem.Width/2f : 0f;
			transform.localPosition = new Vector3( ( m_totalWidth-posTmpX)*xScale + defaultLocalPosition.x, transform.localPosition.y, transform.localPosition.z );
			break;
		}
	}
	
	public void SetNumber( int n )
	{
		if( !m_isInited ) {
			_init ();
		}


		// m_num is stored even when negative, but then the method returns without touching any
		// sprite.
		m_num = n;
		
		if( m_num < 0 )
		{
			return;
		}
		
		m_isNumberSet = true;
		
		// Every item is first flagged inactive; items the loop below skips stay hidden once
		// _UpdateNumberListActive applies the flags.
		for( int i = 0; i < spriteItemArray.Count; i++ )
		{
			spriteItemArray[i].IsActive = false;	
		}
		
		m_totalWidth = 0f;
		
		float posX = 0f;
		SpriteTableItem lastItem = null;
		float firstItemWidth = 0f;
		bool isMaxDigit = false;
		
		for( int i = 0; i < spriteItemArray.Count; i++ )
		{
			// After the most significant digit, the remaining Number and Comma items are skipped,
			// but Icon items are still laid out after the digits.
			if( isMaxDigit && spriteItemArray[i].Type != SpriteTableItem.ItemType.Icon )
			{
				continue;
			}

			SpriteTableItem sti = spriteItemArray[i];

			if( sti.Type == SpriteTableItem.ItemType.Number )
			{
				// Peels off the ones digit each time. Example: 305 gives 5, then 0, then 3 with n
				// reaching 0, so later digit and comma items are skipped. An input of 0 shows a
				// single 0.
				sti.SingleDigit = n % 10;
				n = Mathf.FloorToInt( n/10 );
				
				if( n <= 0 )
				{
					isMaxDigit = true;
				}
			
				// The sprite name is prefix, digit, then postfix; with the defaults, digit 5
				// becomes "score_num_5".
				sti.SpriteImage.spriteName = strSpriteNumNamePrefix + sti.SingleDigit + strSpriteNumNamePostfix;
				
				sti.SpriteImage.MakePixelPerfect();
			}
			
			// Width comes from the atlas sprite's width times WidthRate, for icons as well as
			// digits.
			sti.Width = sti.SpriteImage.GetAtlasSprite().width * WidthRate;

			sti.IsActive = true;
			
			if( !sti.FixedMargin )
			{
				posX += sti.Width/2f;
			}
			else 
			{
				posX += sti.RightMargin;
			}			
			
			sti.transform.localPosition = new Vector3( -posX, sti.transform.localPosition.y, sti.transform.localPosition.z );

			if( !sti.FixedMargin )
			{
				posX += sti.Width/2f;
			}
			else 
			{
				posX += sti.LeftMargin;
			}			
			
			lastItem = sti;
			
			if( firstItemWidth == 0f )
			{
				firstItemWidth = sti.Width;
			}
		}
		
		if( lastItem != null && lastItem.FixedMargin )
		{
			m_totalWidth = posX - lastItem.LeftMargin + lastItem.Width/2f;
		}
		else 
		{
			m_totalWidth = posX;
		}
		
		float posTmpX = 0f;
		
		switch( align )
		{
		case Align.Right:
			posTmpX = firstItemWidth/2f;
			transform.localPosition = new Vector3( posTmpX*xScale + defaultLocalPosition.x, transform.localPosition.y, transform.localPosition.z );
			break;
			
		case Align.Center:
			transform.localPosition = new Vector3( m_totalWidth/2f*xScale + defaultLocalPosition.x, transform.localPosition.y, transform.localPosition.z ); 
			break;

		case Align.Left:
			posTmpX = lastItem.Width/2f;
			transform.localPosition = new Vector3( ( m_totalWidth-posTmpX)*xScale + defaultLocalPosition.x, transform.localPosition.y, transform.localPosition.z );
			break;
		}
	}
	
	public void OnEnable()
	{
		m_isUpdate = true;
	}
	
	public void OnDisable()
	{
		m_isUpdate = false;
	}
	
	public void Update()
	{
		if( m_isInited )
		{
			_UpdateNumberListActive();

			_UpdateScoring();
			
			_UpdateNumPosition();
		}
	}
		
	void _UpdateNumberListActive()
	{		
		// Flags are applied only while the component is enabled and only once per SetNumber,
		// because m_isNumberSet is cleared afterwards.
		if( m_isUpdate && m_isNumberSet ) {
			for( int i = 0; i <spriteItemArray.Count; i++ )
			{
				if( spriteItemArray[i].IsActive )
				{
					spriteItemArray[i].gameObject.SetActive( true );
				}
				else 
				{
					spriteItemArray[i].gameObject.SetActive( false );
				}
				
				if( IsPlayAnimation && spriteItemArray[i].IsAnimation )
				{
					// Each animated item's frame index is set to its digit; scoring later stops
					// that item when the animation's index equals the digit again.
					spriteItemArray[i].SpriteAnim.currentIndex = spriteItemArray[i].SingleDigit;
				}
			}
			
			m_isNumberSet = false;
			
			if( IsPlayAnimation )
			{
				m_isScoring = true;
				m_scoringIndex = 0;
			}
		}
		
	}
	
	void _UpdateScoring()
	{
		if( m_isScoring && IsPlayAnimation )
		{
			// Items are settled strictly in list order. An item that is inactive or not animated
			// is passed over in a single frame.
			if( m_scoringIndex < spriteItemArray.Count )
			{
				if( spriteItemArray[m_scoringIndex].IsActive && spriteItemArray[m_scoringIndex].IsAnimation  )
				{
					m_scoringTimer += Time.deltaTime;
					
					// The timer restarts for each item, so every animated item runs at least
					// m_scoringTime before it is stopped on its digit.
					if( m_scoringTimer > m_scoringTime && spriteItemArray[m_scoringIndex].SpriteAnim.currentIndex == spriteItemArray[m_scoringIndex].SingleDigit )
					{
						spriteItemArray[m_scoringIndex].SpriteAnim.Stop();
						m_scoringIndex++;
						m_scoringTimer = 0;
					}
				}
				else 
				{
					m_scoringIndex++;
				}
			}
			else
			{
				m_isScoring = false;
			}
		} 
	}

	void _UpdateNumPosition()
	{
		// During scoring the active items, icons included, are spaced again each frame using the
		// same rules as SetNumber. This keeps gaps correct as animation frames change width. The
		// table's own position and TotalWidth are left unchanged.
		if( m_isScoring )
		{
			float posX = 0f;
			
			for( int i = 0; i < spriteItemArray.Count; i++ )
			{
					
				if( spriteItemArray[i].IsActive )
				{				
					spriteItemArray[i].Width = spriteItemArray[i].SpriteImage.GetAtlasSprite().width * WidthRate;
					
					if( !spriteItemArray[i].FixedMargin )
					{
						posX += spriteItemArray[i].Width/2f;
					}
					else 
					{
						posX += spriteItemArray[i].RightMargin;
					}			
			
					spriteItemArray[i].transform.localPosition = new Vector3( -posX, spriteItemArray[i].transform.localPosition.y, spriteItemArray[i].transform.localPosition.z );
					
					if( !spriteItemArray[i].FixedMargin )
					{
						posX += spriteItemArray[i].Width/2f;
					}
					else 
					{
						posX += spriteItemArray[i].LeftMargin;
					}
				}
			}
		}
	}
}
