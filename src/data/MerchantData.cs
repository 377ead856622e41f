/*
 * Loads a merchant's image index from table data and draws the merchant. Drawing walks the sprite
 * parts of one frame from the shared merchant resources, picks an image for each part, and applies
 * a flip to that part.
 */
using bririlin.unity;
using bririlin.unity.ui;

namespace data
{
	/// <summary>   
	/// 商人のクラス
	/// </summary>
	
	public class MerchantData: data.BaseData
	{
		public int imgID_;
		
		public MerchantData()
		{
		}
		
		public override void  DataLoad(ext.util.StringArrayStream sa)
		{
			if (apdat_ == null)
				apdat_ = main.AppData.GetInstance();
			
			imgID_ = sa.GetInt();
		}
		
		// ★商人呼び出し
		public void  Draw(Graphics g, int x, int y, int seb, int frame)
		{
			foreach (int[] sPat in apdat_.resMerchant_.seb[seb].GetSprites(frame))
			{
				bririlin.unity.ui.Image img = null;

				// Column 1 selects the image: 0 uses this merchant's imgID_, 1 uses entry 100, and
				// any other value leaves img null so the part is skipped.
				int sPat2 = sPat[1];
				if (sPat2 == 0)
				{
					img = apdat_.resMerchant_.img[imgID_];
				}
				if (sPat2 == 1)
				{
					img = apdat_.resMerchant_.img[100];
				}
				if (img == null)
					continue;
				
				// Column 8 counts as 1 and column 9 as 2, so values 1 and 1 give flip mode 3. The
				// mode is reset to 0 after the draw so later parts are not flipped.
				int fm = sPat[8] * 1 + sPat[9] * 2;
				if (fm != 0)
					g.SetFlipMode(fm);
				
				g.DrawImage(img, (float)(x + sPat[6]), (float)(y + sPat[7]), sPat[2], sPat[3], sPat[4], sPat[5]);
				
				if (fm != 0)
					g.SetFlipMode(0);
			}
		}
	}
}
