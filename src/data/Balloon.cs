/*
 * Loads speech-balloon entries from text data and draws them. DataLoad builds a library Balloon
 * once for each entry, with its text and a color. DrawFukidashi looks an entry up by type in the
 * shared fukidashiList_ and either draws that prebuilt balloon or assembles a frame from sprite
 * set 6. DrawFukidashiValue instead builds a new balloon on each call and leaves room beside the
 * text for a number. The static show_ flag turns all drawing off.
 */
using UnityEngine;


using common ;
using cfg ;
using bririlin.unity.ui;
using main ;
using ext.util;


using bririlin.unity.graphics;

namespace data {
public class Balloon : BaseData
{
	/** 吹き出し電文:探索中 */
	public const int FUKIDASHI_SIYOUTYUU = 0;
	/** 吹き出し電文:出発 */
	public const int FUKIDASHI_SYUPPATU = 1;
	/** 吹き出し電文:いけるよ */
	public const int FUKIDASHI_IKERUYO = 2;
	/** 吹き出し電文:お腹すいた */
	public const int FUKIDASHI_ONAKA_SUITA = 3;
	/** 吹き出し電文:食料不足 */
	public const int FUKIDASHI_HUSOKU = 4;
	/** 吹き出し電文:負けが続いた */
	public const int FUKIDASHI_OOKEGA = 5;
	/** 吹き出し電文:出航 */
	public const int FUKIDASHI_SYUKOU = 6;
	/** 吹き出し電文:おお */
	public const int FUKIDASHI_OO = 7;
	/** 吹き出し電文:完成 */
	public const int FUKIDASHI_KANSEI = 8;
	/** 吹き出し電文:見つけられない */
	public const int FUKIDASHI_IEGANAI = 9;
	/** 吹き出し電文:まだまだ */
	public const int FUKIDASHI_MADA_MADA = 10;
	/** 吹き出し電文:もう一回 */
	public const int FUKIDASHI_MOU_IKKAI = 11;
	/** 吹き出し電文:フムフム */
	public const int FUKIDASHI_HUMU_HUMU = 12;
	/** 吹き出し電文:ムムム */
	public const int FUKIDASHI_MUMUMU = 13;
	/** 吹き出し電文:とりゃ */
	public const int FUKIDASHI_TORYA = 14;
	/** 吹き出し電文:できた */
	public const int FUKIDASHI_DEKITA = 15;
	/** 吹き出し電文:やられた */
	public const int FUKIDASHI_YARARETA = 16;
	/** 吹き出し電文:ダウン */
	public const int FUKIDASHI_DOWN = 17;
	/** 吹き出し電文:え～っと */
	public const int FUKIDASHI_E_TTO = 18;
	/** 吹き出し電文:方位じゃ */
	public const int FUKIDASHI_HOUBI_JA = 19;
	/** 吹き出し電文:よくきた */
	public const int FUKIDASHI_YOKUKITA = 20;
	/** 吹き出し電文:みぃーっと */
	public const int FUKIDASHI_MAITTA = 21;
	/** 吹き出し電文:よろしくね */
	public const int FUKIDASHI_YOROSHIKUNE = 22;
	/** 吹き出し電文:痛てて */
	public const int FUKIDASHI_ITETE = 23;
	/** 吹き出し電文:倉庫がたりない */
	public const int FUKIDASHI_SOUKO_GA_TARINAI = 24;
	/** 吹き出し電文:とうちゃぁく */
	public const int FUKIDASHI_TOUTYAKU = 25;
	/** 吹き出し電文:スタミナ回復 */
	public const int FUKIDASHI_STAMINA_KAIHUKU = 26;

	/** 追加吹き出し電文:見つけたぞ */
	public const int FUKIDASHI_KENME = 27;
	/** 追加吹き出し電文:お金がたりない */
	public const int FUKIDASHI_OKANEGA_TARINAI = 28;
	public const int FUKIDASHI_ZAIKOHUSOKU = 29;
	/** 追加吹き出し電文:いらっしゃい */
	public const int FUKIDASHI_IRASSYAI = 30;
	public const int FUKIDASHI_NINME = 31;
	public const int FUKIDASHI_OMOI = 32;
	public const int FUKIDASHI_YOKUYATTA = 33;
	public const int FUKIDASHI_ARIGATO_ = 34;
	public const int FUKIDASHI_YATTANE = 35;
	public const int FUKIDASHI_YOUKOSO = 36;
	public const int FUKIDASHI_MAIDO_ = 37;
	public const int FUKIDASHI_OKANEGANAI = 38;
	public const int FUKIDASHI_BUSSHIGANAI = 39;
	public const int FUKIDASHI_ROUYA_HUSOKU = 40;
	public const int FUKIDASHI_TEKIGA_KITA = 41;
	public const int FUKIDASHI_IKUZO = 42;
	public const int FUKIDASHI_BUSSHI_HOKYU = 43;
	public const int FUKIDASHI_FUU = 44;
	public const int FUKIDASHI_GANNBATTA = 45;
	/*** 視界拡張不足 */
	public const int FUKIDASHI_HUNE_KAKUDAI = 46;
	/*** 島視察拡張不足 */
	public const int FUKIDASHI_SIMA_KAKUDAI = 47;
	/*** お宝で足りません */
	public const int FUKIDASHI_KAKUTOKU_SHIYASUI = 48;
	/*** ソウビオモイ */
	public const int FUKIDASHI_SOUBI_OMOI = 49;
	/*** ブキオモイ */
	public const int FUKIDASHI_BUKI_OMOI = 50;
	/*** ボウグオモイ */
	public const int FUKIDASHI_BOUGU_OMOI = 51;
	/*** イドウシマショウ */
	public const int FUKIDASHI_IDOU_SHIMASYOU = 52;
	/*** ミチガナイ */
	public const int FUKIDASHI_MITIGANAI = 53;
	/*** マニン */
	public const int FUKIDASHI_MANIN = 54;
	/*** ＭＯＮＳＴＥＲ　ＤＡ */
	public const int FUKIDASHI_MONSTER_DA = 55;
	/*** コワイ */
	public const int FUKIDASHI_KOWAI = 56;
	/*** カエロウ */
	public const int FUKIDASHI_KAEROU = 57;	

	/*** オメガが高い */
	public const int FUKIDASHI_OMEGA_TAKAI = 87;	

	/// <summary>
	/// Side values for DrawFukidashiValue: LEFT or RIGHT reserves space on that side for the
	/// number, and any other value, such as CENTER, reserves none.
	/// </summary>
	public const int VALUE_SIDE_LEFT = 0 ;
	public const int VALUE_SIDE_RIGHT = 1 ;
	public const int VALUE_SIDE_CENTER = 2 ;	
	
	public string text_;
	public sbyte checkImg_;
	public int color_;

	/// <summary>
	/// Built once in DataLoad and reused by DrawFukidashi each time this entry is drawn.
	/// </summary>
	private bririlin.unity.ui.Balloon bal_ ;

	public static bool show_ = true ;
	
	/// <summary>
	/// Fields are read in a fixed order (id, text, check image, color) that must match the column
	/// order of the source data. A color_ of 0 picks RGB (0,94,226), and any other value picks
	/// (255,0,0).
	/// </summary>
	public override void DataLoad( StringArrayStream sa ) {
		this.id_ = sa.GetInt();
		this.text_ = sa.GetString();
		this.checkImg_ = sa.GetByte();
		this.color_ = sa.GetInt();

		this.bal_ = new bririlin.unity.ui.Balloon(this.text_,(this.color_ == 0) ? bririlin.unity.ui.Graphics.GetColorOfRGB(0, 94, 226) : bririlin.unity.ui.Graphics.GetColorOfRGB(255, 0, 0));
		this.bal_.Seb = BaseData.apdat_.resCom_.seb[101] ;
	}
	
	public static void DrawFukidashiValue(bririlin.unity.ui.Graphics g, int type, int x, int y, int value, int sebID, int side )
	{
		if( !show_ ) {
			return ;
		}
		Balloon instance = !Lib.CheckLength(BaseData.apdat_.fukidashiList_, type) ? null : BaseData.apdat_.fukidashiList_[type];
		
		if( instance == null ) {
			return ;
		}
		
		// For value 123 the length is 3, so the reserved side gets 8*3+2 = 26. A negative value
		// counts its minus sign too.
		int length = value.ToString().Length ;

		int leftAdd =  ( side == VALUE_SIDE_LEFT ) ? 8 * length + 2 : 0 ;
		int rightAdd = ( side == VALUE_SIDE_RIGHT ) ? 8 * length + 2 :  0 ;

		// Builds a new balloon with a fixed color rather than reusing bal_, so the entry's color_
		// is not applied here.
		bririlin.unity.ui.Balloon bal = new bririlin.unity.ui.Balloon(instance.text_,-15972869);
		bal.SetSpace(leftAdd,rightAdd,0,0,delegate(bririlin.unity.ui.Graphics gra, float fy, bririlin.unity.graphics.RectangleF left, bririlin.unity.graphics.RectangleF right )
		             {
			// The defaults, px -1 with typeNo 2, are used for CENTER. LEFT puts the number 2 left
			// of the left area's right edge with typeNo 4. RIGHT puts it 2 right of the right
			// area's left edge with typeNo 1.
			int px = -1 ;
			int py = -17 ;
		
			int typeNo = 2 ;

			if( side == VALUE_SIDE_LEFT ) {
				px = (int)left.right - 2 ;
				typeNo = 4 ;
			}
			else if( side == VALUE_SIDE_RIGHT ) {
				px = (int)right.left + 2 ;
				typeNo = 1 ;
			}
			BaseData.apdat_.DrawNumImage(gra,sebID,value,px,py,0,typeNo);
			
		});
		bal.Draw(g,(float)x,(float)(y+2)) ;
	}
	
	
	public static void DrawFukidashi( bririlin.unity.ui.Graphics g, int type, int x, int y )
	{
		DrawFukidashi(g, type, x, y, 0, 0);
	}
	
	public static void DrawFukidashi( bririlin.unity.ui.Graphics g, int type, int x, int y, int leftAdd, int rightAdd )
	{
		if( !show_ ) {
			return ;
		}
		Balloon instance = !Lib.CheckLength(BaseData.apdat_.fukidashiList_, type) ? null : BaseData.apdat_.fukidashiList_[type];
		
		int length = 0;
		
		// A negative type skips the list entry and uses its magnitude as the inner width, so type
		// -40 gives length 40. A non-negative type with an entry draws the prebuilt balloon at
		// doubled coordinates and returns. One without an entry falls through with length 0.
		if( type < 0 )
		{
			length = -type;
		}
		else if( instance != null )
		{
			instance.bal_.Draw(g,(float)(x * 2),(float)(y * 2 + 2));
			return;
		}
		
		int totalLength = leftAdd + length + rightAdd;
		Seb reS6 = BaseData.apdat_.resCom_.seb[6];
		
		int s6w0 = reS6.GetSprite(0, 0)[4];
		int s6w2 = reS6.GetSprite(2, 0)[4];
		// Frame width is left cap plus inner width plus right cap, and subtracting half of it
		// centres the frame on x.
		int totalW = s6w0 + totalLength + s6w2;
		
		int px = x - totalW / 2;
		// Offsets by the value of FUKIDASHI_MAITTA, which is 21.
		int py = y - FUKIDASHI_MAITTA;
		int p = 0;
		// rest is the width left for the middle after removing twice the left cap's width. When
		// both caps are equally wide, it equals totalLength.
		int rest = totalW - BaseData.apdat_.resCom_.seb[6].GetSprite(0, 0)[4] * 2;
		
		bririlin.unity.ui.Image[] reImg = BaseData.apdat_.resCom_.img;
		
		// Pieces 0, 1 and 2 are drawn left to right. p advances by each drawn width, so each piece
		// starts where the last one ended.
		int[] index = { 0, 1, 2 } ;
		for(int i = 0; i < index.Length; i++ )
		{
			int[] d = reS6.GetSprite(index[i], 0);
			
			int w = 0;
			
			if(index[i] == 0 || index[i] == 2)
			{
				w = d[4];
				g.DrawImage(reImg[d[1]], px + p + d[6], py + d[7], d[2], d[3], w, d[5]);
				p += w;
			}
			else
			{
				for(; 0 < rest; )
				{	
					// Each pass draws the smallest of totalLength, rest and the sprite width d[4].
					// With rest 26, totalLength 26 and d[4] 10, the pieces are 10, 10 and 6.
					w = totalLength;
					
					if(rest - w < 0)
					{
						w = rest;
					}
					
					if(d[4] < w)
					{
						w = d[4];
					}
					
					g.DrawImage(reImg[d[1]], px + p + d[6], py + d[7], d[2], d[3], w, d[5]);
					p += w;
					rest -= w;
				}
			}
		}
		// Finally draws piece 3 of sprite set 6 at (x-2, y-6).
		BaseData.apdat_.resCom_.DrawSeb(g, x - 2, y - 5 - 1, 6, 3);
	}
}
}
