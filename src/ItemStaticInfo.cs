/*
 * Holds the fixed per-type data for an item and moves it between a binary stream and a flat list
 * of text fields. SItemStaticInfo owns one base record and one extend record. Its Write, Read and
 * TextRead handle its own header fields first and then delegate to the base record and then the
 * extend record, so both the stream and the text list hold header, base and extend in that order.
 * Fields are set only by Read or TextRead and are exposed through read-only getters.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;
using UnityUtility;

/// <summary>
/// Base rules for an item type: requirements, price, repair and storage flags, plus
/// ITEM_EFFECT_COUNT effect slots, each with an on/off flag and an effect string.
/// </summary>
public class SItemStaticBaseInfo
{
	/// <summary>
	/// Replaces the field-initialized array with a fresh one of four empty strings. Both array
	/// initializers list exactly four elements, so they must be edited together with
	/// ITEM_EFFECT_COUNT, or the code will not compile.
	/// </summary>
	public SItemStaticBaseInfo() {	m_lstEffectList = new string[ItemConfig.ITEM_EFFECT_COUNT] {string.Empty,string.Empty,string.Empty,string.Empty}; }
	short		      m_sRank;										    //职业评级	one of enum	ROLE_RANK
	int		          m_iRefLevel;									    //需求等级	1~MAX
	short		      m_sSex;										    //有效性别	one of enum	SEX_SEX
	short		      m_sJobClass;									    //职业		one of enum	ROLE_CLASS
	short		      m_sType;										    //物品类型	one of enum	ITEM_TYPE
	int		          m_iValue;										    //使用价值	0~MAX
	short		      m_sEquipPos;									    //装备位置	one of enum	EQUIPMENT
	int			      m_iActionInfoId;								    //效果列表	index of ActionTable
	int                 m_iDurableNum;                                //物品耐久    0 or MAX
	int                 m_iMoneyPay;                                  //物品现金    0 or MAX
	bool                m_bIsRepair;                                    //物品修理与否
	int                 m_iRepairPay;                                 //物品修理花费
	bool                m_bIsStoreTrade;                              //物品是否可存入私人仓库 1 or 0
	bool                m_bIsDelete;                                  //物品是否可删除 1 or 0( drop )
	
	bool                m_bIsStack;                                   //物品是否可重叠 1 or 0
	bool                m_bIsUpGrade;                                 //物品是否可升阶 1 or 0
	/// <summary>
	/// Starts all false; flag i belongs to the effect string at the same index i in
	/// m_lstEffectList.
	/// </summary>
	bool[]              m_lstIsEffectList = new bool[ItemConfig.ITEM_EFFECT_COUNT];	//是否有效[0-3]
	string[]            m_lstEffectList = new string[ItemConfig.ITEM_EFFECT_COUNT] {string.Empty,string.Empty,string.Empty,string.Empty};		//物品附加效果[0-3]
	
	/// <summary>
	/// An out-of-range index returns null rather than throwing. For example, index 4 with four
	/// slots gives null.
	/// </summary>
	public string GetEffect( int index ) { if( index>=0 && index<m_lstEffectList.Length ) return m_lstEffectList[index]; return null; }
	/// <summary>
	/// An out-of-range index reports the slot as not active.
	/// </summary>
	public bool GetIsEffect( int index ) { if( index>=0 && index<m_lstIsEffectList.Length ) return m_lstIsEffectList[index]; return false; }
	
	public bool IsUpGrade		{ get{return m_bIsUpGrade;}			//升价可升阶
	}
	public bool IsStack			{ get{return m_bIsStack;}			//可以叠加
	}
	public bool IsDelete		{ get{return m_bIsDelete;}			//可以直接删除
	}
	public bool IsStoreTrade	{ get{return m_bIsStoreTrade;}		//可以存储到仓库
	}
	public int  RepairPay		{ get{return m_iRepairPay;}			//修理的花费
	}
	public bool IsRepair		{ get{return m_bIsRepair;}			//可以修理与否
	}
	
	public int	Durable		{ get{return m_iDurableNum;}		//耐久度
	}
	public int	ActionInfoId	{ get{return m_iActionInfoId;}		//效果列表索引
	}
	public short EquipPos		{ get{return m_sEquipPos;}			//装备位置
	}
	public int	Value			{ get{return m_iValue;}				//使用价格
	}
	public short Type			{ get{return m_sType;}				//物品类型
	}
	public short JobClass		{ get{return m_sJobClass;}			//职业类型
	}
	public short Sex			{ get{return m_sSex;}				//性别类型
	}
	public int RefLevel			{ get{return m_iRefLevel;}			//等级要求
	}
	public short Rank			{ get{return m_sRank;}				//职业评级
	}

	/// <summary>
	/// Read consumes values in exactly this order and with these types, so adding, removing or
	/// reordering a field here needs the same change in Read. Otherwise every later value,
	/// including the extend record, is read misaligned.
	/// </summary>
	public void Write( UnityUtility.CSerializer cs )
	{
		cs.Write( m_sRank );
		cs.Write( m_iRefLevel );
		cs.Write( m_sSex );
		cs.Write( m_sJobClass );
		cs.Write( m_sType );
		cs.Write( m_iValue );
		cs.Write( m_sEquipPos );
		cs.Write( m_iActionInfoId );
		cs.Write( m_iDurableNum );
		cs.Write( m_iMoneyPay );
		cs.Write( m_bIsRepair );
		cs.Write( m_iRepairPay );
		cs.Write( m_bIsStoreTrade );
		cs.Write( m_bIsDelete );
		cs.Write( m_bIsStack );
		cs.Write( m_bIsUpGrade );
		
		// Flag and string are written as interleaved pairs per slot, not as two separate arrays.
		for( int i = 0; i < ItemConfig.ITEM_EFFECT_COUNT; ++i)
		{
			cs.Write( m_lstIsEffectList[i] );
			cs.Write( m_lstEffectList[i] );
		}
	}
	
	/// <summary>
	/// Fills this instance in place, reusing the existing effect arrays. The stream must be
	/// positioned at the start of a base record, which SItemStaticInfo.Read ensures by reading the
	/// header first.
	/// </summary>
	public void Read( UnityUtility.CSerializer cs )
	{
		m_sRank = cs.ReadInt16();
		m_iRefLevel = cs.ReadInt32();
		m_sSex = cs.ReadInt16();
		m_sJobClass = cs.ReadInt16();
		m_sType = cs.ReadInt16();
		m_iValue = cs.ReadInt32();
		m_sEquipPos = cs.ReadInt16();
		m_iActionInfoId = cs.ReadInt32();
		m_iDurableNum = cs.ReadInt32();
		m_iMoneyPay = cs.ReadInt32();
		m_bIsRepair = cs.ReadBool();
		m_iRepairPay = cs.ReadInt32();
		m_bIsStoreTrade = cs.ReadBool();
		m_bIsDelete = cs.ReadBool();
		m_bIsStack = cs.ReadBool();
		m_bIsUpGrade = cs.ReadBool();
		
		for( int i = 0; i < ItemConfig.ITEM_EFFECT_COUNT; ++i)
		{
			m_lstIsEffectList[i] = cs.ReadBool();
			m_lstEffectList[i] = cs.ReadStr();
		}
	}
	
	/// <summary>
	/// Takes one list entry per field and advances index by reference, so the caller continues
	/// right after this record. It consumes 16 scalar entries plus 4 × 2 effect entries, 24 in all.
	/// Starting at index 5 leaves index at 29.
	/// </summary>
	public void TextRead(List<string> infoList, ref int index)
	{
		// Convert.ToInt16 throws FormatException on non-numeric text and OverflowException outside
		// −32768..32767. A short list throws ArgumentOutOfRangeException, leaving the fields read
		// so far already assigned.
		m_sRank = Convert.ToInt16(infoList[index++]);
		m_iRefLevel = Convert.ToInt32(infoList[index++]);
		m_sSex = Convert.ToInt16(infoList[index++]);
		m_sJobClass = Convert.ToInt16(infoList[index++]);
		m_sType = Convert.ToInt16(infoList[index++]);
		m_iValue = Convert.ToInt32(infoList[index++]);
		m_sEquipPos = Convert.ToInt16(infoList[index++]);
		m_iActionInfoId = Convert.ToInt32(infoList[index++]);
		m_iDurableNum = Convert.ToInt32(infoList[index++]);
		m_iMoneyPay = Convert.ToInt32(infoList[index++]);
		// Convert.ToBoolean on a string accepts only "true" or "false" in any letter case. It
		// throws FormatException for anything else, including "1" and "0".
		m_bIsRepair = Convert.ToBoolean(infoList[index++]);
		m_iRepairPay = Convert.ToInt32(infoList[index++]);
		m_bIsStoreTrade = Convert.ToBoolean(infoList[index++]);
		m_bIsDelete = Convert.ToBoolean(infoList[index++]);
		m_bIsStack = Convert.ToBoolean(infoList[index++]);
		m_bIsUpGrade = Convert.ToBoolean(infoList[index++]);
		
		for( int i = 0; i < ItemConfig.ITEM_EFFECT_COUNT; ++i)
		{
			m_lstIsEffectList[i] = Convert.ToBoolean(infoList[index++]);
			// Stores a separate copy of the entry. A null entry throws NullReferenceException
			// here.
			m_lstEffectList[i] = new string(infoList[index++].ToCharArray());
		}
	}
}

/// <summary>
/// Combat and stat values for an item type: thirteen ints with no arrays or flags.
/// </summary>
public class SItemStaticExtendInfo
{
	public SItemStaticExtendInfo() { }
	int		m_iAtkSpeed;			//攻击速度
	int		m_iMoveSpeed;			//移动速度
	int		m_iSTR;					//力量
	int		m_iAGI;					//敏捷
	int		m_iINT;					//智力
	int		m_iAtkMin;				//物理伤害最小
	int		m_iAtkMax;				//物理伤害最大
	int		m_iMAtkMin;				//魔法伤害最小
	int		m_iMAtkMax;				//魔法伤害最大
	int		m_iDef;					//物理防御
	int		m_iMDef;				//魔法防御
	int		m_iHp;					//生命增幅
	int		m_iMp;					//魔法增幅
	
	//属性读取
	public int	AtkSpeed		{ get{return m_iAtkSpeed;}
	}
	public int	MoveSpeed		{ get{return m_iMoveSpeed;}
	}
	public int	STR				{ get{return m_iSTR;}
	}
	public int	AGI				{ get{return m_iAGI;}
	}
	public int	INT				{ get{return m_iINT;}
	}
	public int	AtkMin			{ get{return m_iAtkMin;}
	}
	public int	AtkMax			{ get{return m_iAtkMax;}
	}
	public int	MAtkMin			{ get{return m_iMAtkMin;}
	}
	public int	MAtkMax			{ get{return m_iMAtkMax;}
	}
	public int	Def				{ get{return m_iDef;}
	}
	public int	MDef				{ get{return m_iMDef;}
	}
	public int	Hp				{ get{return m_iHp;}
	}
	public int	Mp				{ get{return m_iMp;}
	}

	/// <summary>
	/// Read expects the same thirteen Int32 values in this order. Change the two methods together.
	/// </summary>
	public void Write( UnityUtility.CSerializer cs )
	{
		cs.Write( m_iAtkSpeed );
		cs.Write( m_iMoveSpeed );
		cs.Write( m_iSTR );
		cs.Write( m_iAGI );
		cs.Write( m_iINT );
		cs.Write( m_iAtkMin );
		cs.Write( m_iAtkMax );
		cs.Write( m_iMAtkMin );
		cs.Write( m_iMAtkMax );
		cs.Write( m_iDef );
		cs.Write( m_iMDef );
		cs.Write( m_iHp );
		cs.Write( m_iMp );
	}
	
	public void Read( UnityUtility.CSerializer cs )
	{
		m_iAtkSpeed	= cs.ReadInt32();
		m_iMoveSpeed	= cs.ReadInt32();
		m_iSTR		= cs.ReadInt32();
		m_iAGI		= cs.ReadInt32();
		m_iINT		= cs.ReadInt32();
		m_iAtkMin   = cs.ReadInt32();
		m_iAtkMax   = cs.ReadInt32();
		m_iMAtkMin	= cs.ReadInt32();
		m_iMAtkMax	= cs.ReadInt32();
		m_iDef		= cs.ReadInt32();
		m_iMDef		= cs.ReadInt32();
		m_iHp		= cs.ReadInt32();
		m_iMp  	    = cs.ReadInt32();
	}
	
	/// <summary>
	/// Consumes exactly 13 entries and leaves index just past them. Each entry must parse as Int32.
	/// </summary>
	public void TextRead(List<string> infoList, ref int index)
	{
		m_iAtkSpeed = Convert.ToInt32(infoList[index++]);
		m_iMoveSpeed = Convert.ToInt32(infoList[index++]);
		m_iSTR = Convert.ToInt32(infoList[index++]);
		m_iAGI = Convert.ToInt32(infoList[index++]);
		m_iINT = Convert.ToInt32(infoList[index++]);
		m_iAtkMin = Convert.ToInt32(infoList[index++]);
		m_iAtkMax = Convert.ToInt32(infoList[index++]);
		m_iMAtkMin = Convert.ToInt32(infoList[index++]);
		m_iMAtkMax = Convert.ToInt32(infoList[index++]);
		m_iDef = Convert.ToInt32(infoList[index++]);
		m_iMDef = Convert.ToInt32(infoList[index++]);
		m_iHp = Convert.ToInt32(infoList[index++]);
		m_iMp = Convert.ToInt32(infoList[index++]);
	}
}

/// <summary>
/// Full static record of one item type: identity strings plus one base record and one extend
/// record.
/// </summary>
public class SItemStaticInfo
{
	int		m_iTypeId;					//物品类型ID
	string  m_strName;					//物品名称
	string  m_strModelFile;				//模型文件名称
	string  m_strIconFile;				//ICON文件名称
	string  m_strToolTip;               //ToolTip
	
	SItemStaticBaseInfo m_cBaseInfo;	//基本属性
	SItemStaticExtendInfo m_cExtendInfo;//扩展属性
	
	/// <summary>
	/// The sub-records are created once and never replaced. Read and TextRead fill them in place,
	/// and the getters always return these same instances.
	/// </summary>
	public SItemStaticInfo()
	{
		m_cBaseInfo = new SItemStaticBaseInfo();
		m_cExtendInfo = new SItemStaticExtendInfo();
	}
	
	public int	TypeId			{ get{return m_iTypeId;}
	}
	public string	Name		{ get{return m_strName;}
	}
	public string	ModelFile	{ get{return m_strModelFile;}
	}
	public string	IconFile	{ get{return m_strIconFile;}
	}
	public string	ToolTip		{ get{return m_strToolTip;}
	}
	/// <summary>
	/// Returns the live extend record, not a copy, so changes made through it show up in this
	/// record.
	/// </summary>
	public SItemStaticExtendInfo ExtenInfo	{ get{return m_cExtendInfo;}
	}
	public SItemStaticBaseInfo BaseInfo	{ get{return m_cBaseInfo;}
	}

	/// <summary>
	/// Writes header fields, then the base record, then the extend record. This is the one layout
	/// Read accepts.
	/// </summary>
	public void Write( UnityUtility.CSerializer cs )
	{
		cs.Write( m_iTypeId );
		cs.Write( m_strName );
		cs.Write( m_strModelFile );
		cs.Write( m_strIconFile );
		cs.Write( m_strToolTip );
		
		m_cBaseInfo.Write( cs );
		m_cExtendInfo.Write( cs );
	}
	
	/// <summary>
	/// Reads in the same order as Write, filling the existing sub-records in place.
	/// </summary>
	public void Read( UnityUtility.CSerializer cs )
	{
		m_iTypeId		= cs.ReadInt32(); 
		m_strName		= cs.ReadStr(); 
		m_strModelFile	= cs.ReadStr(); 
		m_strIconFile	= cs.ReadStr();
		m_strToolTip 	= cs.ReadStr();
		
		m_cBaseInfo.Read( cs ); 
		m_cExtendInfo.Read( cs );
	}
	
	/// <summary>
	/// Consumes 5 header entries, then 24 base entries, then 13 extend entries, 42 in all. Records
	/// laid end to end in one list can be read by repeated calls with the same index. The second
	/// record starts at 42 when the first starts at 0.
	/// </summary>
	public void TextRead(List<string> infoList, ref int index)
	{
		m_iTypeId = Convert.ToInt32(infoList[index++]);
		m_strName = new string(infoList[index++].ToCharArray());
		m_strModelFile = new string(infoList[index++].ToCharArray());
		m_strIconFile = new string(infoList[index++].ToCharArray());
		m_strToolTip = new string(infoList[index++].ToCharArray());

		m_cBaseInfo.TextRead(infoList, ref index);
		m_cExtendInfo.TextRead(infoList, ref index);
	}
}
