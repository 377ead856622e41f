/*
 * Loads a resident's name and icon cell, and draws the icon with the frame currently playing in
 * seb[66] of the shared game resources.
 */
using ext.util;
using main;
using game;
using bririlin.unity.ui;

namespace data
{
	/// <summary>   
	/// 住民のクラス
	/// </summary>
	
	public class Resident: data.BaseData
	{
		public string name_;
		
		public int iconU_;
		
		public int iconV_;
		
		public Resident()
		{
		}
		
		public override void  DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			name_ = sa.GetString();
			iconU_ = sa.GetInt();
			iconV_ = sa.GetInt();
		}
		
		// ★住民呼び出し
		public void  Draw(Graphics g, int x, int y)
		{
			int[][] spt = apdat_.resGame_.seb[66].GetSprites(apdat_.resGame_.seb[66].GetCurFrame());
			for (int i = 0; i < spt.Length; i++)
			{
				int[] sPat = spt[i];
				// Parts with a negative image index are skipped. Each other part's source
				// rectangle is shifted by 30 per icon cell, so iconU_ 2 adds 60 to column 2.
				if (sPat[1] < 0)
					continue;
				g.DrawImage(apdat_.resGame_.img[sPat[1]], (float)(x + sPat[6]), (float)(y + sPat[7]), 30 * iconU_ + sPat[2], 30 * iconV_ + sPat[3], sPat[4], sPat[5]);
			}
		}
	}
}
