using bririlin.unity.io;
using bririlin.unity.ui;
using bririlin.unity.util;
using data;
using ext.util;
using main;

namespace form
{
	/// <summary>
	/// The first form (Main.OnCreate makes it current): one step a frame it reads the system save,
	/// loads the resource sets and the data tables, starts the Bririlin service and hands over to
	/// the title. After a data migration (migrationReboot_) it runs again with the new saves.
	/// </summary>
	public class BootForm : MyFormBase
	{
		/// <summary>Set when a migration restarts the app through this form: the saves are read
		/// again, the art kept.</summary>
		public bool migrationReboot_ = false;

		int step_ = 0;
		bool serviceInit_ = false;

		public BootForm() : base(AppData.FORMID_BOOT)
		{
		}

		public override string ToString()
		{
			return "BootForm";
		}

		public override bool Init()
		{
			base.Init();
			step_ = 0;
			// The 240 x 240 layout that the forms centre their windows in.
			cfg.MyConfig.SCREEN_WIDTH = 240;
			cfg.MyConfig.SCREEN_HEIGHT = 240;
			return true;
		}

		public override bool Update()
		{
			switch (step_++)
			{
				case 0:
					// The system save comes first: the player, sound levels and service read it.
					if (!apdat_.LoadSystem())
					{
						apdat_.InitSystemSaveData();
					}
					// The saved BGM and SE levels (0 to 5, x51 for the volume; 0 mutes).
					SoundPlayer snd = SoundPlayer.GetInstance();
					snd.SetVolume(SoundPlayer.BGM, apdat_.sysSave_.ints[AppData.SYSSAVEI_BGM_LEVEL] * 51);
					snd.SetMute(SoundPlayer.BGM, apdat_.sysSave_.ints[AppData.SYSSAVEI_BGM_LEVEL] == 0);
					snd.SetVolume(SoundPlayer.SE, apdat_.sysSave_.ints[AppData.SYSSAVEI_SE_LEVEL] * 51);
					snd.SetMute(SoundPlayer.SE, apdat_.sysSave_.ints[AppData.SYSSAVEI_SE_LEVEL] == 0);
					break;
				case 1:
					// Art before tables: some tables take their sprites while they load. After a
					// migration the art is still loaded.
					if (!migrationReboot_)
					{
						LoadResources(apdat_);
					}
					break;
				case 2:
					LoadTables(apdat_);
					// New update notes (a newer version) are unread again: the System button shows "new".
					if (apdat_.sysSave_.ints[AppData.SYSSAVEI_UPDATE_INFO_VER] < apdat_.updateInfoVer_)
					{
						apdat_.sysSave_.ints[AppData.SYSSAVEI_UPDATE_INFO_VER] = apdat_.updateInfoVer_;
						apdat_.sysSave_.ints[AppData.SYSSAVEI_UPDATE_INFO_NEW] = 0;
					}
					// The game data starts as for a new game (empty crew lists), so that the forms
					// shown before a game is started or loaded find them.
					apdat_.InitGameData();
					break;
				case 3:
					system.BririlinService service = system.BririlinService.GetInstance();
					if (!serviceInit_)
					{
						service.Init();
						serviceInit_ = true;
					}
					service.Load(apdat_.sysSave_.bins[AppData.SYSSAVEB_BRIRILIN_SERVICE]);
					service.Start();
					break;
				default:
					migrationReboot_ = false;
					return formMan_.ChangeCurrentForm(apdat_.frmTitle_);
			}
			return true;
		}

		public override void Draw(Graphics g)
		{
			g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
			g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
		}

		/// <summary>A resource set from record id of store 1.</summary>
		static ResourceManager LoadResource(int id)
		{
			ResourceManager res = new ResourceManager(null, null, null, null, null, null, null);
			res.Load(RecordStore.ReadRecord(AppData.RS_RESOURCE, id), 3);
			return res;
		}

		/// <summary>Every res*_ set of AppData from its record in store 1 (AppData.RES_*).</summary>
		public static void LoadResources(AppData at)
		{
			at.resCom_ = LoadResource(AppData.RES_COM);
			at.resSound_ = LoadResource(AppData.RES_SOUND);
			at.resGame_ = LoadResource(AppData.RES_GAME);
			at.resTitle_ = LoadResource(AppData.RES_TITLE);
			at.resShipInChip_ = LoadResource(AppData.RES_SHIP_IN_CHIP);
			at.resDeckBase_ = LoadResource(AppData.RES_DECK_BASE);
			at.resDeckObj_ = LoadResource(AppData.RES_DECK_OBJ);
			at.resBody_ = LoadResource(AppData.RES_BODY);
			at.resHead_ = LoadResource(AppData.RES_HEAD);
			at.resEnemy_ = LoadResource(AppData.RES_ENEMY);
			at.resWindow_ = LoadResource(AppData.RES_WINDOW);
			at.resBullet_ = LoadResource(AppData.RES_BULLET);
			at.resEffect_ = LoadResource(AppData.RES_EFFECT);
			at.resItemElement_ = LoadResource(AppData.RES_ITEM_ELEMENT);
			at.resLandMap_ = LoadResource(AppData.RES_LAND_CHIP);
			at.resWharfChip_ = LoadResource(AppData.RES_WHARF_CHIP);
			at.resWeapon_ = LoadResource(AppData.RES_WEAPON);
			at.resMeal_ = LoadResource(AppData.RES_MEAL);
			at.resArm_ = LoadResource(AppData.RES_ARM);
			at.resMerchant_ = LoadResource(AppData.RES_MERCHANT);
			at.resEgg_ = LoadResource(AppData.RES_EGG);
		}

		/// <summary>
		/// Every data table and string list of AppData from the "xls" record (store 1, record 0).
		/// A table is the entry "&lt;class&gt;.txt" (Skill.txt, EquipData.txt…), read with
		/// ext.util.StringArrayStream: the first line is the number of records N, then one record a
		/// line, its fields separated by tabs in the order its DataLoad reads them (an int[] field is
		/// "1,2,3", an int[][] "1,2/3,4"). Record i is entry i of the table (its id). A missing entry
		/// gives an empty table. A string list (characterSource.txt, newsText.txt, newsHeadLine.txt,
		/// helpText.txt, evMessage.txt, eventMsgs.txt, updateInfo.txt) is one string a line; the first
		/// line of updateInfo.txt is its version.
		/// </summary>
		public static void LoadTables(AppData at)
		{
			JarInflater ji = new JarInflater(RecordStore.ReadRecord(AppData.RS_RESOURCE, AppData.RES_XLS));
			try
			{
				at.skillList_ = LoadTable<Skill>(ji);
				at.residentList_ = LoadTable<Resident>(ji);
				at.nameList_ = LoadTable<NameData>(ji);
				at.netBonusList_ = LoadTable<NetBonus>(ji);
				at.merchantList_ = LoadTable<MerchantData>(ji);
				at.dropItemList_ = LoadTable<DropItem>(ji);
				at.fukidashiList_ = LoadTable<data.Balloon>(ji);
				at.bulletData_ = LoadTable<BulletData>(ji);
				at.itemElementList_ = LoadTable<ItemElement>(ji);
				at.itemList_ = LoadTable<ItemData>(ji);
				at.equipList_ = LoadTable<EquipData>(ji);
				at.jobList_ = LoadTable<Job>(ji);
				at.jobRankList_ = LoadTable<JobRank>(ji);
				at.charList_ = LoadTable<CharModel>(ji);
				at.cheerList_ = LoadTable<Cheer>(ji);
				at.cannonList_ = LoadTable<Cannon>(ji);
				at.enemyModelList_ = LoadTable<EnemyModel>(ji);
				at.enemyGroupList_ = LoadTable<EnemyGroup>(ji);
				at.talkList_ = LoadTable<Talk>(ji);
				at.eventList_ = LoadTable<FixEvent>(ji);
				at.deckChipModel_ = LoadTable<DeckChipModel>(ji);
				at.deckObjModel_ = LoadTable<DeckObjModel>(ji);
				at.shipInChipModel_ = LoadTable<ShipInChipModel>(ji);
				at.shipList_ = LoadTable<ShipData>(ji);
				at.landChipModel_ = LoadTable<LandChipModel>(ji);
				at.wharfChipModelList_ = LoadTable<WharfChipModel>(ji);
				at.wharfBlockList_ = LoadTable<WharfBlock>(ji);
				at.wharfAreaList_ = LoadTable<WharfArea>(ji);
				at.wharfHideList_ = LoadTable<WharfHide>(ji);
				at.landAreaList_ = LoadTable<LandArea>(ji);
				at.landList_ = LoadTable<Land>(ji);
				at.cityList_ = LoadTable<City>(ji);
				at.searchEventList_ = LoadTable<SearchEvent>(ji);
				at.courseDataList_ = LoadTable<CourseData>(ji);
				at.prizeList_ = LoadTable<Prize>(ji);
				at.treasureList_ = LoadTable<Treasure>(ji);
				at.sugorokuList_ = LoadTable<SugorokuData>(ji);
				at.sugorokuItem_ = LoadTable<SugorokuItem>(ji);
				at.installList_ = LoadTable<Install>(ji);
				at.medalList_ = LoadTable<MedalItem>(ji);
				at.weeklyBonusList_ = LoadTable<WeeklyBonus>(ji);
				at.campaignList_ = LoadTable<Campaign>(ji);
				at.informationList_ = LoadTable<Information>(ji);

				at.characterSource_ = LoadStrings(ji, "characterSource.txt");
				at.newsText_ = LoadStrings(ji, "newsText.txt");
				at.newsHeadLine_ = LoadStrings(ji, "newsHeadLine.txt");
				at.helpText_ = LoadStrings(ji, "helpText.txt");
				at.evMessageList_ = LoadStrings(ji, "evMessage.txt");
				string[] msgs = LoadStrings(ji, "eventMsgs.txt");
				if (0 < msgs.Length)
				{
					AppData.eventMsgs_ = msgs;
				}
				string[] info = LoadStrings(ji, "updateInfo.txt");
				at.updateInfoVer_ = info.Length == 0 ? 0 : java.lang.JInteger.ParseInt(info[0]);
				at.updateInfo_ = new string[info.Length == 0 ? 0 : info.Length - 1];
				System.Array.Copy(info, info.Length - at.updateInfo_.Length, at.updateInfo_, 0, at.updateInfo_.Length);
			}
			finally
			{
				ji.Close();
			}
		}

		/// <summary>Table T from the entry "T.txt" (see LoadTables).</summary>
		static T[] LoadTable<T>(JarInflater ji) where T : BaseData, new()
		{
			byte[] bin = ji.GetData(typeof(T).Name + ".txt");
			if (bin == null)
			{
				return new T[0];
			}
			StringArrayStream sa = new StringArrayStream(StringUtil.GetString(bin), "\n");
			T[] list = new T[sa.GetInt()];
			for (int i = 0; i < list.Length; i++)
			{
				list[i] = new T();
				list[i].DataLoad(sa.GetStringArrayStream());
			}
			return list;
		}

		static string[] LoadStrings(JarInflater ji, string name)
		{
			string[] lines = StringUtil.LoadStringArray(ji, name);
			return lines == null ? new string[0] : lines;
		}
	}
}
