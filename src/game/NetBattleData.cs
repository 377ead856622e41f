/*
 * Holds one opponent's network battle record and team data, and turns them into bytes and back.
 * PackData and UnPackData write and read the record fields in a fixed order, and the team data is
 * carried as the forceData_ blob. CreateSendData builds a team blob from the local player: it
 * packs crew, monsters, cannon and line IDs, compresses the result, puts an 8-byte CRC64 in front
 * and encodes the whole array with key_. Decompress undoes encoding, CRC and compression, and
 * CreateNetForce parses the uncompressed layout into a NetForce.
 */
using System;
using java.util;
using java.io;
using java.lang;
using ext.util;
using bririlin.common.cfg;
using bririlin.unity.util;
using main;

namespace game
{
	public class NetBattleData
	{
		///<summary>ローカルでの戦績 - 勝ち数</summary>
		public int localWin_;
		///<summary>ローカルでの戦績 - 負け数</summary>
		public int localLose_;
		///<summary>ネットでの戦績 - 勝ち数</summary>
		public int netWin_;
		///<summary>ネットでの戦績 - 負け数</summary>
		public int netLose_;
		///<summary>チーム編集情報</summary>
		public byte[] forceData_;

		/// <summary>
		/// Shared by CreateSendData and Decompress, so both sides of a transfer must use the same
		/// key or the CRC check in Decompress fails.
		/// </summary>
		private static sbyte[] key_ = new sbyte[] {0x00, 0x00, 0x00, 0x00, 0x00, 0x00};

		///<summary>フレンドID</summary>
		public ExInt friendId_ = new ExInt();
		///<summary>レコード番号</summary>
		public ExInt recordNumber_ = new ExInt();
		///<summary>船長名</summary>
		public string name_ = string.Empty;
		///<summary>ランク</summary>
		public int rank_ = 1;

		public NetBattleData ()
		{
			// Reuses Clear so a new object starts in the same state as one reset before unpacking.
			Clear();
		}

		public int GetTotalWin ()
		{
			return localWin_ + netWin_;
		}

		public int GetTotalLose ()
		{
			return localLose_ + netLose_;
		}

		public int GetTotalBattleNum ()
		{
			// Sums local and net results, e.g. 3 local wins, 2 net wins, 1 local loss and 4 net
			// losses give 10.
			return GetTotalWin() + GetTotalLose();
		}

		public string GetName ()
		{
			return name_ + Language.TranslateText("海賊団", true);
		}

		public bool IsEffectiveData ()
		{
			// Only forceData_ marks the record as usable; Clear, and UnPackData given null or
			// empty input, leave it null.
			return (forceData_ != null);
		}

		public void Clear ()
		{
			friendId_ = new ExInt();
			recordNumber_ = new ExInt();
			name_ = string.Empty;
			localWin_ = localLose_ = netWin_ = netLose_ = 0;
			rank_ = 1;
			forceData_ = null;
		}

		///<summary>パッキングを行います。</summary>
		public byte[] PackData ()
		{
			ByteArrayOutputStream bout = new ByteArrayOutputStream();
			StreamUtil.WriteInt(bout, friendId_.Get());
			StreamUtil.WriteInt(bout, recordNumber_.Get());
			// A null name is written as an empty string, so a string entry is always present for
			// UnPackData to read.
			StreamUtil.WriteString(bout, (name_ != null ? name_ : string.Empty));
			StreamUtil.WriteInt(bout, rank_);
			StreamUtil.WriteInt(bout, localWin_);
			StreamUtil.WriteInt(bout, localLose_);
			StreamUtil.WriteInt(bout, netWin_);
			StreamUtil.WriteInt(bout, netLose_);
			// This write order is the format: UnPackData reads friend ID, record number, name,
			// rank, the four counts and then the team blob in the same sequence.
			Lib.WriteByteArray(bout, forceData_);
			return bout.ToByteArray();
		}

		///<summary>アンパッキングを行います。</summary>
		public void UnPackData (byte[] dat)
		{
			// Clear runs first, so null or empty input returns a cleared record for which
			// IsEffectiveData is false.
			Clear();
			if (dat == null || dat.Length <= 0) {
				return;
			}
			ByteArrayInputStream bin = new ByteArrayInputStream(dat);
			friendId_ = new ExInt(StreamUtil.ReadInt(bin));
			recordNumber_ = new ExInt(StreamUtil.ReadInt(bin));
			name_ = StreamUtil.ReadString(bin);
			if (Assets.Scripts.data.MonkeyForBanhao.USEBANHAO == true)
			{
				// When USEBANHAO is true, a copy of the received name goes into BattleNetNameList,
				// and then name_ is replaced by the result of GetChangeToStr.
				Assets.Scripts.data.MonkeyForBanhao.BattleNetNameList.Add(new string(name_.ToCharArray()));
				name_ = Assets.Scripts.data.MonkeyGaojiChange.GetChangeToStr(name_);
			}
			rank_ = StreamUtil.ReadInt(bin);
			localWin_ = StreamUtil.ReadInt(bin);
			localLose_ = StreamUtil.ReadInt(bin);
			netWin_ = StreamUtil.ReadInt(bin);
			netLose_ = StreamUtil.ReadInt(bin);
			forceData_ = Lib.ReadByteArray(bin);
		}

		///<summary>解凍を行います</summary>
		public byte[] Decompress (byte[] data)
		{
			// Input shorter than 8 bytes cannot hold the CRC prefix, so null is returned.
			if (data == null || data.Length < 8) return null;
			// Two tries: the first reads the CRC prefix with ByteAryToLong's flag false, the
			// second with it true, while CreateSendData writes it with LongToByteAry's flag true.
			for (int count=0; 2>count; count++)
			{
				// まず解読
				byte[] clone = new byte[data.Length];
				// Each try decodes a fresh copy, because Decode is handed the array itself and the
				// second try needs the original bytes.
				JSystem.Arraycopy(data, 0, clone, 0, clone.Length);
				Encrypter.Decode(clone, key_);
				long crc = EncodeUtil.ByteAryToLong(clone, (count==1));
				byte[] decodeData = new byte[clone.Length - 8];
				JSystem.Arraycopy(clone, 8, decodeData, 0, decodeData.Length);
				Log.Info("[ crc : " + CRC64.GetValue(decodeData) + " : "+crc+" ]");
				// On a mismatch the loop moves to the next try, and if both tries fail the method
				// returns null.
				if (CRC64.GetValue(decodeData) != crc)
				{	// データ破損
					continue;
				}
				try
				{	// 解凍
					byte[] result = Compressor.Expand(decodeData);
					return result;
				}
				catch (Exception)
				{
					// A failed expansion also falls through to the next try and, after the last
					// one, to the null return.
					if (Config.DEBUG==true)
						Lib.Log ("NetBattleData.decompress()解凍失敗");
				}
			}
			return null;
		}

		///<summary>圧縮および暗号化を行った送信データを作ります。</summary>
		public static byte[] CreateSendData ()
		{
			AppData appData = AppData.GetInstance();
			
			// 地獄のパッキング開始！
			ByteArrayOutputStream bout = new ByteArrayOutputStream();
			// CreateNetForce reads freeForceLineIDs_ only when this version is 101 or higher.
			StreamUtil.WriteInt(bout, 101); // バージョン
			Lib.WriteExIntArray(bout, appData.player_.paramAdd_);
			Vector searchFH = appData.player_.GetSearceForce(false);
			StreamUtil.WriteInt(bout, searchFH.Size());
			// Set to 0 when any crew member is a monster master, and a monster list follows only
			// then, because CreateNetForce reads the list only when this byte is 0.
			sbyte isNotMonsterMaster = 1;
			for (int i=0; searchFH.Size()>i; i++)
			{
				Human human = (Human)searchFH.ElementAt(i);
				Character c = (Character)human.crew_;
				c.PackSendData(bout);
				if (c.IsMonsterMaster() == true)
					isNotMonsterMaster = 0;
			}
			StreamUtil.WriteByte(bout, isNotMonsterMaster);
			if (isNotMonsterMaster == 0)
			{
				Vector sendMonster = new Vector();
				for (int i=0; appData.humans_[0].Size()>i; i++)
				{
					Human h = (Human)appData.humans_[0].ElementAt(i);
					if (h.crew_ is Monster)
					{
						// Monsters with isExtForce_ equal to 1 are left out of the list.
						if (h.isExtForce_ == 1)
							continue;
						sendMonster.Add(h);
					}
				}
				StreamUtil.WriteInt(bout, sendMonster.Size());
				for (int i=0; sendMonster.Size()>i; i++)
				{
					Human h = (Human)sendMonster.ElementAt(i);
					Monster monster = (Monster)h.crew_;
					monster.PackSendData(bout);
				}
			}
			if (appData.player_.currentShip_ != null && appData.player_.currentShip_.GetShip() != null)
			{
				StreamUtil.WriteInt(bout, appData.player_.currentShip_.GetShip().cannonID_);
			}
			else
			{
				// -1 means no cannon, the same as the default of NetForce.cannonID_.
				StreamUtil.WriteInt(bout, -1);
			}
			// Stays null unless free edit is on and a current ship exists, and it is written in
			// either case.
			int[] targetLinesIDs = null;
			if (appData.player_.IsForceFreeEdit() == true && appData.player_.currentShip_ != null)
			{
				ForceEditData data = ForceEditData.GetInstance();
				data.Init();
				targetLinesIDs = data.pirateForce_[0];
			}
			Lib.WriteIntArray(bout, targetLinesIDs);
			byte[] all = bout.ToByteArray();
			
			// 圧縮
			byte[] compBin = Compressor.Compress(all);
			
			// CRC
			all = new byte[compBin.Length + 8];
			// The layout is the 8-byte CRC64 of the compressed bytes, then those bytes: 100
			// compressed bytes give a 108-byte array, and the whole array, CRC included, is then
			// encoded.
			JSystem.Arraycopy(EncodeUtil.LongToByteAry(CRC64.GetValue(compBin), true), 0, all, 0, 8);
			JSystem.Arraycopy(compBin, 0, all, 8, compBin.Length);
			
			// 暗号化
			Encrypter.Encode(all, key_);
			
			// 完成！
			return all;
		}

		///<summary>ネットデータからNetForceを作成します</summary>
		public NetForce CreateNetForce ()
		{
			// Reads fields in the order CreateSendData writes them before compressing.
			ByteArrayInputStream bin = new ByteArrayInputStream(forceData_);
			NetForce netForce = new NetForce();
			int version = StreamUtil.ReadInt(bin);
			// Read here and then attached to every human and monster by the loop at the end.
			int[] netBattleAddParam = Lib.ReadIntArray(bin);
			netForce.human_ = new Vector<Character>();
			int humanNum = StreamUtil.ReadInt(bin);
			for (int i=0; humanNum>i; i++)
			{
				Character h = new Character();
				h.UnPackReceiveData(bin);
				// Each received crew member gets the display name, which is name_ followed by the
				// translated suffix.
				h.netBattleTeamName_ = GetName();
				h.isNetBattler_ = 0;
				netForce.human_.Add(h);
			}
			netForce.monster_ = new Vector<Monster>();
			if (StreamUtil.ReadByte(bin) == 0)
			{
				humanNum = StreamUtil.ReadInt(bin);
				for (int i=0; humanNum>i; i++)
				{
					Monster m = new Monster();
					m.UnPackReceiveData(bin);
					netForce.monster_.Add(m);
				}
			}
			netForce.cannonID_ = StreamUtil.ReadInt(bin);
			netForce.freeForceLineIDs_ = null;
			if (101 <= version) {
				netForce.freeForceLineIDs_ = Lib.ReadIntArray(bin);
			}
			// Both lists are walked as Crew, so every member refers to the same netBattleAddParam
			// array.
			Vector< Vector >crewListList=new Vector<Vector >();
			crewListList.Add((Vector)netForce.human_);
			crewListList.Add((Vector)netForce.monster_);
			for(int crewListListNum=0;crewListListNum<crewListList.Size();crewListListNum++)
			{
				Vector crewList=(Vector)crewListList.ElementAt(crewListListNum);
				for(int crewListNum=0;crewListNum<crewList.Size();crewListNum++)
				{
					Crew crew=(Crew)crewList.ElementAt(crewListNum);
					crew.netBattleAddParam_=netBattleAddParam;
				}
			}
			return netForce;
		}

		///<summary>ネットフォース</summary>
		public class NetForce
		{
			/// <summary>
			/// The defaults describe an empty force with no cannon and no line IDs.
			/// </summary>
			public NetForce () {}
			///<summary>男クルーのリスト</summary>
			public Vector<Character> human_ = new Vector<Character>();
			///<summary>NPCモンスターのリスト</summary>
			public Vector<Monster> monster_ = new Vector<Monster>();
			///<summary>砲台ID, -1:砲台なし</summary>
			public int cannonID_ = -1;
			///<summary>登録されている乗船枠</summary>
			public int[] freeForceLineIDs_ = null;
		}
	}
}
