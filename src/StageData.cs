/*
 * Describes one stage: background layers, name and per-language description, win condition,
 * rewards, and the spawn schedule for regular units, semi-bosses and bosses. The constructor
 * copies every argument into properties, storing many numeric values in SGuard.CSecureVar wrappers
 * that are read back through Get. Indexed getters read those arrays and handle out-of-range
 * indexes in one of two ways: some return a fixed default, others clamp to the last entry so the
 * final value repeats. The unit, semi-boss and boss arrays are built only when rewardUnit is
 * non-null.
 */
using UnityEngine;

public class StageData 
{
	/// <summary>
	/// The id lives in a wrapper and is exposed only through the stageID property.
	/// </summary>
	private SGuard.CSecureVar<int> se_stageID = new SGuard.CSecureVar<int>();
	public	string		m_name;
	public	string[]	m_desc;
	
	public int stageID
	{
		get
		{
			return se_stageID.Get();
		}
		private set
		{
			se_stageID.Set( value );
		}
	}
	
	//배경
	public int mapType{ get; private set; }				//근경(맨 앞쪽)
	public int nearMapType{ get; private set; }		//중경
	public int farMapType{ get; private set; }			//원경
	
	
	public string name	{ get { return m_name; } }
	/// <summary>
	/// Indexes the description array by the current LangType value, so m_desc must hold one entry
	/// per language in enum order: SPA, ENG, KOR, CHA.
	/// </summary>
	public string descript{ get { return m_desc[(int)LangPack.langType]; } }
	
	public SoundManager.bgmSoundName bgm{ get; private set; }
	
	public enum VConditionType
	{
		Nomal = 0,//요놈들 잡아
		Endure,//버텨
		Capture,//전리품
		OutOfIndex,
	}
	
	private SGuard.CSecureVar<int> se_vConditionType = new SGuard.CSecureVar<int>();
	private SGuard.CSecureVar<int> se_vConditionValue = new SGuard.CSecureVar<int>();
	
	public VConditionType vConditionType
	{
		get
		{
			// Stored as an int and cast back, so the setter and getter must stay paired through
			// the same wrapper.
			return (VConditionType)se_vConditionType.Get();
		}
		private set
		{
			se_vConditionType.Set( (int)value );
		}
	}
	public int vConditionValue
	{
		get
		{
			return se_vConditionValue.Get();
		}
		private set
		{
			se_vConditionValue.Set( value );
		}
	}
	
	public float startXPos{ get; private set; } // 스테이지 시작 x좌표
	public float endXPos{ get; private set; } // 스테이지 끝 x좌표
	
	public int towerCnt{ get; private set; } // 내 타워 갯수
	
	//보상
	public int rewardMoney{ get; private set; }
	public int rewardExp{ get; private set; }
	/// <summary>
	/// Reward unit ids, one wrapper per entry; null when the constructor got a null rewardUnit.
	/// </summary>
	public SGuard.CSecureVar<int>[] se_rewardUnit{ get; private set; }
	
	public int GetRewardUnit( int index )
	{
		// An index at or past the end, or a missing array, gives -1.
		if( se_rewardUnit != null && se_rewardUnit.Length > index )
		{
			return se_rewardUnit[index].Get();
		}
		
		return -1;
	}
	
	
	//npc군
	private SGuard.CSecureVar<int> se_appearNpcUnit = new SGuard.CSecureVar<int>();
	private SGuard.CSecureVar<int> se_appearNpcUnitRatio = new SGuard.CSecureVar<int>();
	private SGuard.CSecureVar<int> se_appearNpcUnitLv = new SGuard.CSecureVar<int>();
	private SGuard.CSecureVar<int> se_appearNpcUnitHP = new SGuard.CSecureVar<int>();
	private SGuard.CSecureVar<int> se_appearNpcUnitTime = new SGuard.CSecureVar<int>();
	private SGuard.CSecureVar<int> se_commandCenterHP = new SGuard.CSecureVar<int>();
	
	public int appearNpcUnit
	{
		get
		{
			return se_appearNpcUnit.Get();
		}
		private set
		{
			se_appearNpcUnit.Set( value );
		}
	}
	
	
	public int appearNpcUnitRatio
	{
		get
		{
			return se_appearNpcUnitRatio.Get();
		}
		private set
		{
			se_appearNpcUnitRatio.Set( value );
		}
	}
	
	public int appearNpcUnitLv
	{
		get
		{
			return se_appearNpcUnitLv.Get();
		}
		private set
		{
			se_appearNpcUnitLv.Set( value );
		}
	}
	
	public int appearNpcUnitHP
	{
		get
		{
			return se_appearNpcUnitHP.Get();
		}
		private set
		{
			se_appearNpcUnitHP.Set( value );
		}
	}
	
	
	public int appearNpcUnitTime
	{
		get
		{
			return se_appearNpcUnitTime.Get();
		}
		private set
		{
			se_appearNpcUnitTime.Set( value );
		}
	}
	
	
	public int commandCenterHP
	{
		get
		{
			return se_commandCenterHP.Get();
		}
		private set
		{
			se_commandCenterHP.Set( value );
		}
	}
	
	/// <summary>
	/// The first three arrays share appearUnit's length and the next three share appearUnitCount's
	/// length, so an index lines up within each group.
	/// </summary>
	public SGuard.CSecureVar<int>[] se_appearUnit{ get; private set; }
	public SGuard.CSecureVar<int>[] se_appearUnitLv{ get; private set; }
	public SGuard.CSecureVar<int>[] se_appearUnitRatio{ get; private set; }
	public SGuard.CSecureVar<int>[] se_appearUnitCount{ get; private set; }
	public SGuard.CSecureVar<bool>[] se_warning{ get; private set; }
	public SGuard.CSecureVar<int>[] se_appearUnitTime{ get; private set; }
	
	public int GetAppearUnit( int index )
	{
		if( se_appearUnit != null && se_appearUnit.Length > index )
		{
			return se_appearUnit[index].Get();
		}
		
		return -1;
	}
	
	public int GetAppearUnitLv( int index )
	{
		if( se_appearUnitLv != null && se_appearUnitLv.Length > index )
		{
			return se_appearUnitLv[index].Get();
		}
		
		// A missing entry defaults to level 1 rather than -1.
		return 1;
	}
	
	public int GetAppearUnitRatio( int index )
	{
		if( se_appearUnitRatio != null && se_appearUnitRatio.Length > index )
		{
			return se_appearUnitRatio[index].Get();
		}
		
		return 0;
	}
	
	public int GetAppearUnitCount( int index )
	{
		if( se_appearUnitCount != null )
		{
			// Past the end the index clamps to the last entry: with three counts, index 5 reads
			// entry 2, so the final count repeats.
			if ( se_appearUnitCount.Length <= index )
			{
				index = se_appearUnitCount.Length - 1;
			}
			return se_appearUnitCount[index].Get();
		}
		
		return 0;
	}
	/// <summary>
	/// Warning flags come from a leading W or w in the count strings the constructor parsed.
	/// </summary>
	public bool GetWarning( int index )
	{
		if( se_warning != null && se_warning.Length > index )
		{
			return se_warning[index].Get();
		}
		
		return false;
	}
	public int GetAppearUnitTime( int index )
	{
		if( se_appearUnitTime != null )
		{
			// Clamps like GetAppearUnitCount, but a missing array gives -1 instead of 0.
			if ( se_appearUnitTime.Length <= index )
			{
				index = se_appearUnitTime.Length - 1;
			}
			return se_appearUnitTime[index].Get();
		}
		
		return -1;
	}
	
	/// <summary>
	/// Four parallel arrays of equal length, built from the semiBoss arguments only when semiBoss
	/// is non-null.
	/// </summary>
	public SGuard.CSecureVar<int>[] se_semiBoss{ get; private set; }
	public SGuard.CSecureVar<int>[] se_semiBossLv{ get; private set; }
	public SGuard.CSecureVar<int>[] se_semiBossHp{ get; private set; }
	public SGuard.CSecureVar<int>[] se_semiBossAppearTime{ get; private set; }
	
	public int GetSemiBoss( int index )
	{
		if( se_semiBoss != null )
		{
			// Clamps to the last semi-boss entry; the Lv, Hp and AppearTime getters below do the
			// same and give -1 when the array is missing.
			if ( se_semiBoss.Length <= index )
			{
				index = se_semiBoss.Length - 1;
			}
			return se_semiBoss[index].Get();
		}
		
		return -1;
	}
	
	public int GetSemiBossLv( int index )
	{
		if( se_semiBossLv != null )
		{
			if ( se_semiBossLv.Length <= index )
			{
				index = se_semiBossLv.Length - 1;
			}
			return se_semiBossLv[index].Get();
		}
		
		return -1;
	}
	
	public int GetSemiBossHp( int index )
	{
		if( se_semiBossHp != null )
		{
			if ( se_semiBossHp.Length <= index )
			{
				index = se_semiBossHp.Length - 1;
			}
			return se_semiBossHp[index].Get();
		}
		
		return -1;
	}
	
	public int GetSemiBossAppearTime( int index )
	{
		if( se_semiBossAppearTime != null )
		{
			if ( se_semiBossAppearTime.Length <= index )
			{
				index = se_semiBossAppearTime.Length - 1;
			}
			return se_semiBossAppearTime[index].Get();
		}
		
		return -1;
	}
	
	/// <summary>
	/// Boss arrays mirror the semi-boss ones: same length, built only when boss is non-null, read
	/// by clamping getters that give -1 when missing.
	/// </summary>
	public SGuard.CSecureVar<int>[] se_boss{ get; private set; }
	public SGuard.CSecureVar<int>[] se_bossLv{ get; private set; }
	public SGuard.CSecureVar<int>[] se_bossHp{ get; private set; }
	public SGuard.CSecureVar<int>[] se_bossAppearTime{ get; private set; }
	
	public int GetBoss( int index )
	{
		if( se_boss != null )
		{
			if ( se_boss.Length <= index )
			{
				index = se_boss.Length - 1;
			}
			return se_boss[index].Get();
		}
		
		return -1;
	}
	
	public int GetBossLv( int index )
	{
		if( se_bossLv != null )
		{
			if ( se_bossLv.Length <= index )
			{
				index = se_bossLv.Length - 1;
			}
			return se_bossLv[index].Get();
		}
		
		return -1;
	}
	
	public int GetBossHp( int index )
	{
		if( se_bossHp != null )
		{
			if ( se_bossHp.Length <= index )
			{
				index = se_bossHp.Length - 1;
			}
			return se_bossHp[index].Get();
		}
		
		return -1;
	}
	
	public int GetBossAppearTime( int index )
	{
		if( se_bossAppearTime != null )
		{
			if ( se_bossAppearTime.Length <= index )
			{
				index = se_bossAppearTime.Length - 1;
			}
			return se_bossAppearTime[index].Get();
		}
		
		return -1;
	}
	
	/// <summary>
	/// Unlike the other wrapped values, this wrapper is public and the property has a public
	/// setter, so the limit can change after construction.
	/// </summary>
	public SGuard.CSecureVar<int> se_clearLimitSecond = new SGuard.CSecureVar<int>();
	
	public int clearLimitSecond
	{
		get { return se_clearLimitSecond.Get(); }
		set { se_clearLimitSecond.Set( value ); }
	}
	
	
	/// <summary>
	/// Array arguments are read in parallel: appearUnitLv and appearUnitRatio need at least
	/// appearUnit's length, appearUnitTime needs at least appearUnitCount's, and each boss and
	/// semi-boss companion array needs at least its leader's length, otherwise the copy loops throw
	/// IndexOutOfRangeException.
	/// </summary>
	public StageData(int stageId, int mapType, int nearMapType, int farMapType, string name, string[] decript, SoundManager.bgmSoundName bgm, VConditionType vConditionType, int vConditionValue, float stageStartPos, float stageEndPos, int towerCount, int rewardMoney, int rewardExp, int[] rewardUnit, int appearNpcUnit, int appearNpcUnitRatio, int appearNpcUnitLv, int appearNpcUnitHP, int appearNpcUnitTime, int commandCenterHP, int[] appearUnit, int[] appearUnitLv, int[] appearUnitRatio, string[] appearUnitCount, int[] appearUnitTime, int[] semiBoss, int[] semiBossLv, int[] semiBossHp, int[] semiBossAppearTime, int[] boss, int[] bossLv, int[] bossHp, int[] bossAppearTime, int clearLimitSecond )
	{
		this.stageID = stageId;
		this.mapType = mapType;
		this.nearMapType = nearMapType;
		this.farMapType = farMapType;
		this.m_name = name;
		this.m_desc = decript;
		this.bgm = bgm;
		this.vConditionType = vConditionType;
		this.vConditionValue = vConditionValue;
		this.startXPos = stageStartPos;
		this.endXPos = stageEndPos;
		this.towerCnt = towerCount;
		this.rewardMoney = rewardMoney;
		this.rewardExp = rewardExp;
		this.appearNpcUnit = appearNpcUnit;
		this.appearNpcUnitRatio = appearNpcUnitRatio;
		this.appearNpcUnitLv = appearNpcUnitLv;
		this.appearNpcUnitHP = appearNpcUnitHP;
		this.appearNpcUnitTime = appearNpcUnitTime;
		this.commandCenterHP = commandCenterHP;
		this.clearLimitSecond = clearLimitSecond;
		
		// Everything from here down, including the unit, semi-boss and boss arrays, is built only
		// when rewardUnit is non-null; otherwise those properties stay null and their getters
		// return defaults.
		if ( null != rewardUnit )
		{
			se_rewardUnit = new SGuard.CSecureVar<int>[rewardUnit.Length];
			for ( int i = 0; i < se_rewardUnit.Length; ++i )
			{
				se_rewardUnit[i] = new SGuard.CSecureVar<int>();
				se_rewardUnit[i].Set( rewardUnit[i] );
			}
			
		
			se_appearUnit = new SGuard.CSecureVar<int>[appearUnit.Length];
			se_appearUnitLv = new SGuard.CSecureVar<int>[appearUnit.Length];
			se_appearUnitRatio = new SGuard.CSecureVar<int>[appearUnit.Length];
			
			// Level and ratio for unit n sit at the same index n as its id.
			for ( int n = 0; n < se_appearUnit.Length; ++n )
			{
				se_appearUnit[n] = new SGuard.CSecureVar<int>();
				se_appearUnit[n].Set( appearUnit[n] );
				
				se_appearUnitLv[n] = new SGuard.CSecureVar<int>();
				se_appearUnitLv[n].Set( appearUnitLv[n] );
				
				se_appearUnitRatio[n] = new SGuard.CSecureVar<int>();
				se_appearUnitRatio[n].Set( appearUnitRatio[n] );
			}
			
			
			se_appearUnitCount = new SGuard.CSecureVar<int>[appearUnitCount.Length];
			se_warning = new SGuard.CSecureVar<bool>[appearUnitCount.Length];
			se_appearUnitTime = new SGuard.CSecureVar<int>[appearUnitCount.Length];
			
			for ( int c = 0; c < appearUnitCount.Length; ++c )
			{
				bool warning = false;
				int count = 0;
				
				
				// A leading W or w marks a warning entry and is stripped before parsing: W12 gives
				// warning true and count 12, while 7 gives false and 7. Each string must be
				// non-empty, and int.Parse throws FormatException on non-numeric text.
				if ( 'W' == appearUnitCount[c][0]
					|| 'w' == appearUnitCount[c][0] )
				{
					warning = true;
					count = int.Parse( appearUnitCount[c].Substring( 1 ) );
				}
				else
				{
					warning = false;
					count = int.Parse( appearUnitCount[c] );
				}
				
				se_appearUnitCount[c] = new SGuard.CSecureVar<int>();
				se_appearUnitCount[c].Set( count );
				
				se_warning[c] = new SGuard.CSecureVar<bool>();
				se_warning[c].Set( warning );
				
				se_appearUnitTime[c] = new SGuard.CSecureVar<int>();
				// Times pair with counts by index, not with the appearUnit entries.
				se_appearUnitTime[c].Set( appearUnitTime[c] );
			}
			
			
			
			// A null semiBoss leaves all four semi-boss arrays null, so their getters return -1.
			if ( null != semiBoss )
			{
				
				se_semiBoss = new SGuard.CSecureVar<int>[semiBoss.Length];
				se_semiBossLv = new SGuard.CSecureVar<int>[semiBoss.Length];
				se_semiBossHp = new SGuard.CSecureVar<int>[semiBoss.Length];
				se_semiBossAppearTime = new SGuard.CSecureVar<int>[semiBoss.Length];
					
				
				for ( int n = 0; n < se_semiBoss.Length; ++n )
				{
					se_semiBoss[n] = new SGuard.CSecureVar<int>();
					se_semiBoss[n].Set( semiBoss[n] );
					
					
					se_semiBossLv[n] = new SGuard.CSecureVar<int>();
					se_semiBossLv[n].Set( semiBossLv[n] );
					
					se_semiBossHp[n] = new SGuard.CSecureVar<int>();
					se_semiBossHp[n].Set( semiBossHp[n] );
					
					se_semiBossAppearTime[n] = new SGuard.CSecureVar<int>();
					se_semiBossAppearTime[n].Set( semiBossAppearTime[n] );
				}
			}
			
			
			if ( null != boss )
			{
				
				se_boss = new SGuard.CSecureVar<int>[boss.Length];
				se_bossLv = new SGuard.CSecureVar<int>[boss.Length];
				se_bossHp = new SGuard.CSecureVar<int>[boss.Length];
				se_bossAppearTime = new SGuard.CSecureVar<int>[boss.Length];
				
				
				for ( int n = 0; n < se_boss.Length; ++n )
				{
					se_boss[n] = new SGuard.CSecureVar<int>();
					se_boss[n].Set( boss[n] );
					
					
					se_bossLv[n] = new SGuard.CSecureVar<int>();
					se_bossLv[n].Set( bossLv[n] );
					
					se_bossHp[n] = new SGuard.CSecureVar<int>();
					se_bossHp[n].Set( bossHp[n] );
					
					se_bossAppearTime[n] = new SGuard.CSecureVar<int>();
					se_bossAppearTime[n].Set( bossAppearTime[n] );
				}
			}
		}

	}//StageData
}
