/*
 * Describes one kind of deck tile loaded from a string stream, using its sprite indices into the
 * deck base resource, where -1 means no sprite. GetHeight and Draw share one rule: heightSeb_ is
 * used when set, otherwise subHeightSeb_, and the height is the sprite's sp[5]. Draw layers floor,
 * height, object, animated body and slope, lifting all but the body by that height. The apdat_
 * reference is static, so the first constructor call fills it for every instance.
 */
using data;
using game;
using bririlin.unity.secure;
using bririlin.unity.ui;
using bririlin.unity.util;
using ext.util;
using main;
using java.io;

using Graphics_T = bririlin.unity.ui.Graphics;
using SoundManager_T = bririlin.unity.sound.UnitySoundManager;
using ChannelSE_T = bririlin.unity.sound.UnityChannelSE;

namespace data
{
public class DeckChipModel : BaseData
{
	private static	AppData apdat_;

	public string	name_;
	public int		type_;
	public sbyte	walk_;
	public sbyte		fixHeight_;
	public int		bodySeb_;
	public int		floorSeb_;
	public int		slopeSeb_;
	public int		heightSeb_;
	public int		subHeightSeb_;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public DeckChipModel()
	{
		if(apdat_ == null)
		{
			apdat_ = AppData.GetInstance();
		}
	}
	
	/// <summary>
	/// データロード
	/// </summary>
	/// <param name="sa">ストリーム</param>
	public override void DataLoad(StringArrayStream sa)
	{
		id_				= sa.GetInt();
		name_			= sa.GetString();
		type_			= sa.GetInt();
		walk_			= sa.GetByte();
		fixHeight_		= sa.GetByte();
		bodySeb_		= sa.GetInt();
		floorSeb_		= sa.GetInt();
		slopeSeb_		= sa.GetInt();
		heightSeb_		= sa.GetInt();
		subHeightSeb_	= sa.GetInt();
	}
	
	/// <summary>
	/// 高さの取得
	/// </summary>
	public int GetHeight(
		int				heightFrame	,// 高さフレーム
		bool			height		// 高さ
	)
	{
		// Returns 0 unless a height sprite exists and the caller asks for height; Draw negates the
		// same value to raise the tile.
		if(heightSeb_ != -1 || subHeightSeb_ != -1)
		{
			if(height)
			{
				int		seb = -1;
				if(heightSeb_ != -1)
				{
					seb = heightSeb_;
				}
				else if(subHeightSeb_ != -1)
				{
					seb = subHeightSeb_;
				}
				Seb		s = apdat_.resDeckBase_.seb[seb];
				int[]	sp = s.GetSprite(heightFrame, 0);
				return	sp[5];
			}
		}
		return	0;
	}

	/// <summary>
	/// 描画
	/// </summary>
	public void Draw(
		Graphics_T		g			,
		int				x			,
		int				y			,
		int				floor		,// 床面フレーム
		int				slope		,// 壁面フレーム
		int				heightFrame	,// 高さフレーム
		bool			height		,// 高さ
		int				obj			,
		int				waveFrame
	)
	{
		DeckChipModel	m = this;
		int				offY = 0;
		if(heightSeb_ != -1 || subHeightSeb_ != -1)
		{
			if(height)
			{
				int		seb = -1;
				if(heightSeb_ != -1)
				{
					seb = heightSeb_;
				}
				else if(subHeightSeb_ != -1)
				{
					seb = subHeightSeb_;
				}
				Seb		s = apdat_.resDeckBase_.seb[seb];
				int[]	sp = s.GetSprite(heightFrame, 0);
				offY = -sp[5];
			}
		}
		DeckObjModel	objModel = null;
		if(obj != -1)
		{
			objModel = apdat_.deckObjModel_[obj];
		}
		if(m.floorSeb_ != -1)
		{
			bool	drawF = true;
			// An object with useFloor_ set to 1 covers the floor, so the floor sprite is skipped.
			if(objModel != null && objModel.useFloor_ == 1)
			{
				drawF = false;
			}
			if(drawF)
			{
				apdat_.resDeckBase_.DrawSeb(g, x, y + offY, m.floorSeb_, floor);
			}
		}
		if(m.heightSeb_ != -1)
		{
			// offY is non-zero only when the chosen height sprite has a non-zero sp[5], so a flat
			// chip draws no height layer.
			if(height && offY != 0)
			{
				apdat_.resDeckBase_.DrawSeb(g, x, y + offY, m.heightSeb_, heightFrame);
			}
		}
		if(objModel != null)
		{
			apdat_.resDeckObj_.DrawSeb(g, x, y + offY, objModel.seb_);
		}
		if(m.bodySeb_ != -1)
		{
			// The body is not raised, and its frame loops: with 4 frames, a waveFrame of 9 shows
			// frame 1.
			apdat_.resDeckBase_.DrawSeb(g, x, y, m.bodySeb_, waveFrame % apdat_.resDeckBase_.seb[m.bodySeb_].GetMaxFrame());
		}
		// The slope is skipped whenever an object sits on the chip.
		if(obj == -1 && m.slopeSeb_ != -1)
		{
			apdat_.resDeckBase_.DrawSeb(g, x, y + offY, m.slopeSeb_, slope);
		}
	}
}

}
