/*
 * Runs the campaign screens of this form: a friend-data refresh, a campaign list whose entries can
 * be claimed, and a page-by-page view of each friend's kill counts. ReloadFriendData uploads the
 * player's own per-campaign counts, downloads every friend's counts and caches them as one packed
 * blob in sysSave_.bins[8]. It then rebuilds campaignFriend_ from that blob and sums friend counts
 * into each campaign's addNum_. ProCampaign and DrawCampaign run as a step machine in processStep_
 * and wait while the worker thread th_ is non-null. The friend view gets the same campaignFriend_
 * vector handed over when it is pushed. An egg item-list factory and its init close the file.
 */
namespace form
{
	using bririlin.common;
	using bririlin.common.cfg;
	using bririlin.unity;
	using bririlin.unity.secure;
	using bririlin.unity.system;
	using bririlin.unity.ui;
	using bririlin.unity.util;
	using System;
	using java.io;
	using java.lang;
	using data;
	using game;
	using main;
	using surface;
	using java.util;

	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		/// <summary>
		/// Network refresh only runs when the cached blob in bins[8] is empty or froce is true. The
		/// second try block always rebuilds campaignFriend_ from whatever blob is saved, so a
		/// failed or skipped refresh still leaves the previous cache in use.
		/// </summary>
		private void ReloadFriendData(bool froce)
		{
			try
			{
				if (apdat_.sysSave_.bins[8].Length == 0 || froce)
				{
					// A player time of 0 aborts the whole refresh through the outer catch, leaving
					// bins[8] and the cooldown in ints[14] untouched.
					if (apdat_.player_.GetTime() == 0)
					{
						throw new System.Exception(string.Empty);
					}
					system.BririlinService service = system.BririlinService.GetInstance();
					if (!service.IsLogin())
					{
						service.ConnectLogin(true, false);
					}
					system.friend.ui.FriendData friendData = system.friend.ui.FriendData.GetInstance();
					java.util.Vector<data.Campaign> campaigns = apdat_.player_.GetActiveCampaign();
					// Own upload layout is an int count followed by one (campaign id, own kill
					// count) int pair per active campaign. With two campaigns the stream holds 5
					// ints.
					ByteArrayOutputStream output = new ByteArrayOutputStream();
					bririlin.unity.util.StreamUtil.WriteInt(output, campaigns.Size());
					for (int i = 0; i < campaigns.Size(); i++)
					{
						data.Campaign campaign = campaigns.ElementAt(i);
						bririlin.unity.util.StreamUtil.WriteInt(output, campaign.id_);
						bririlin.unity.util.StreamUtil.WriteInt(output, campaign.GetNum());
					}
					// Own record is sent under key "d1", which is the same key read back from each
					// friend below, so every friend's d1 holds that friend's id/count pairs in
					// this layout.
					GameDataRecord myRecord = new GameDataRecord(0, true);
					myRecord.Add("d1", output.ToByteArray());
					service.ConnectGameData(myRecord);
					friendData.RefreshFriendList();
					// One request per friend, asking for the int value "v0" and the data block
					// "d1". The returned array is paired with friendList_ by index in the next
					// loop.
					GameDataRecord[] records = new GameDataRecord[friendData.friendList_.Size()];
					for (int j = 0; j < records.Length; j++)
					{
						system.friend.ui.Friend friend = (system.friend.ui.Friend)friendData.friendList_.ElementAt(j);
						records[j] = new GameDataRecord(java.lang.JInteger.ParseInt(friend.friendId_.Get()), 0, true);
						records[j].Add("v0");
						records[j].Add("d1");
					}
					records = service.ConnectGameData(records);
					java.util.Vector<object[]> entries = new java.util.Vector<object[]>();
					for (int k = 0; k < records.Length; k++)
					{
						int value = -1;
						byte[] recordData = null;
						string name = null;
						int updated = -1;
						// Any failure while reading one friend's reply resets all four fields to
						// their sentinel values, so that friend is dropped rather than aborting
						// the whole refresh.
						try
						{
							system.friend.ui.Friend friend = (system.friend.ui.Friend)friendData.friendList_.ElementAt(k);
							value = (int)records[k].GetValue("v0");
							recordData = records[k].GetData("d1");
							name = ext.util.Lib.ConvBlockWord(bririlin.unity.util.SecureString.ToString(friend.name_));
							updated = friend.updated_.Get();
						}
						catch (System.Exception ex)
						{
							value = -1;
							recordData = null;
							name = null;
							updated = -1;
							if (Config.DEBUG)
							{
								Log.Info(ex);
							}
						}
						// Any sentinel left (-1, or a null data block or name) means the friend is
						// skipped. Skipped friends are only logged in debug builds and do not
						// appear in the packed blob.
						if (value == -1 || recordData == null || name == null || updated == -1)
						{
							system.friend.ui.Friend canceled = (system.friend.ui.Friend)friendData.friendList_.ElementAt(k);
							if (Config.DEBUG)
							{
								ext.util.Lib.Log(string.Concat(new object[]
								{
									"i=",
									k.ToString(),
									"cancel name=",
									bririlin.unity.util.SecureString.ToString(canceled.name_),
									" userID=",
									java.lang.JInteger.ParseInt(canceled.friendId_.Get())
								}));
							}
						}
						else
						{
							entries.Add(new object[]
							{
								name,
								recordData,
								new int[]
								{
									value,
									updated
								}
							});
						}
					}
					// Cache layout is the surviving entry count followed by one
					// CampaignFriend.Pack record each. The UnPack loop below reads it back in
					// exactly this order.
					ByteArrayOutputStream packed = new ByteArrayOutputStream();
					bririlin.unity.util.StreamUtil.WriteInt(packed, entries.Size());
					for (int l = 0; l < entries.Size(); l++)
					{
						object[] entry = entries.ElementAt(l);
						string entryName = (string)entry[0];
						byte[] entryData = (byte[])entry[1];
						int entryValue = ((int[])entry[2])[0];
						int updateTime = ((int[])entry[2])[1];
						CampaignFriend.Pack(packed, entryValue, entryData, entryName, updateTime);
					}
					apdat_.sysSave_.bins[8] = packed.ToByteArray();
					// Starts the refresh cooldown. ProCampaign and DrawCampaign treat ints[14] > 0
					// as "update not yet allowed".
					apdat_.sysSave_.ints[14] = TYPE_OPEN_LAND_AREA;
					try
					{
						// A failed save is ignored. The new blob is still in memory and is decoded
						// below.
						apdat_.SaveSystem();
					}
					catch (System.Exception)
					{
					}
				}
			}
			catch (System.Exception ex)
			{
				if (Config.DEBUG)
				{
					Log.Info(ex);
				}
			}
			try
			{
				this.campaignFriend_ = new java.util.Vector<CampaignFriend>();
				if (apdat_.sysSave_.bins[8].Length != 0)
				{
					ByteArrayInputStream input = new ByteArrayInputStream(apdat_.sysSave_.bins[8]);
					this.campaignFriend_ = new java.util.Vector<CampaignFriend>();
					int count = bririlin.unity.util.StreamUtil.ReadInt(input);
					for (int i = 0; i < count; i++)
					{
						this.campaignFriend_.Add(CampaignFriend.UnPack(input));
					}
					// addNum_ is cleared on every campaign before summing, so repeated reloads do
					// not double-count friend kills.
					for (int i = 0; i < apdat_.campaignList_.Length; i++)
					{
						apdat_.campaignList_[i].addNum_ = 0;
					}
					for (int i = 0; i < this.campaignFriend_.Size(); i++)
					{
						CampaignFriend friend = this.campaignFriend_.ElementAt(i);
						if (friend.campaignInfo_ != null)
						{
							for (int j = 0; j < friend.campaignInfo_.Length; j++)
							{
								int campaignId = friend.campaignInfo_[j][0];
								int addNum = friend.campaignInfo_[j][1];
								// Friend entries whose campaign id is out of range for
								// campaignList_, or whose count is negative, are ignored.
								if (ext.util.Lib.CheckLength(apdat_.campaignList_, campaignId))
								{
									if (addNum >= 0)
									{
										data.Campaign campaign = apdat_.campaignList_[campaignId];
										campaign.addNum_ += addNum;
									}
								}
							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				if (Config.DEBUG)
				{
					Log.Info(ex);
				}
				// A corrupt or truncated blob leaves an empty friend list instead of a partial
				// one.
				this.campaignFriend_ = new java.util.Vector<CampaignFriend>();
			}
		}

		/// <summary>
		/// Step 0 pushes form 22 and moves to step 1. Step 1 runs once that form returns: it logs
		/// the campaign state, picks display characters and starts the worker thread. Step 2 is the
		/// campaign list and step 3 is the detail overlay for the selected campaign.
		/// </summary>
		private bool ProCampaign()
		{
			// Frame counter used for animation; the modulo keeps it non-negative instead of
			// overflowing.
			this.loopCounter_ = (this.loopCounter_ + 1) % 2147483647;
			if (this.processStep_ == 0)
			{
				this.processStep_ = 1;
				return base.Push(new SubForm(22));
			}
			if (this.processStep_ == 1)
			{
				// Without a server time the screen closes immediately, so no log entry is written
				// and no thread is started.
				if (!apdat_.player_.getServerTime_)
				{
					return this.Pop();
				}
				CampaignLog campaignLog = new CampaignLog(apdat_.player_.GetTime(), apdat_.sysSave_.strs[7], apdat_.player_.GetActiveCampaign(), apdat_.sysSave_.bins[8]);
				// Newest log entry goes to index 0. The loop then trims from the end so at most
				// TYPE_MEDAL_HISTORY entries are kept.
				apdat_.campaignLog_.Insert(0, campaignLog);
				while (TYPE_MEDAL_HISTORY < apdat_.campaignLog_.Count)
				{
					apdat_.campaignLog_.RemoveAt(apdat_.campaignLog_.Count - 1);
				}
				apdat_.SaveSystem();
				this.campaignChar_ = new Human[2];
				java.util.Vector forces = apdat_.player_.GetSearceForce(false);
				// Two independent random picks from the same force list, so both slots can show
				// the same character.
				for (int i = 0; i < this.campaignChar_.Length; i++)
				{
					this.campaignChar_[i] = (Human)forces.ElementAt(ext.util.Lib.Random(forces.Size()));
				}
				for (int j = 0; j < apdat_.campaignList_.Length; j++)
				{
					// Every campaign is flagged newDelete_ = 1 here. DrawCampaignBox sets it back
					// to 0 for each campaign it draws with new_ == 0.
					apdat_.campaignList_[j].newDelete_ = 1;
					apdat_.campaignList_[j].addNum_ = 0;
				}
				// value1_ is 1 only when the cooldown in ints[14] has run out. It is set before
				// the thread is started.
				this.value1_ = (apdat_.sysSave_.ints[14] > 0) ? 0 : 1;
				this.th_ = new java.lang.JThread(this);
				this.th_.Start();
				this.SetEvent(5);
				apdat_.eventList_[180].ExeEvent();
				this.processStep_ = 2;
			}
			this.formMan_.DrawAllForms();
			// While th_ is non-null the form only redraws (DrawCampaign shows the connecting
			// screen) and ignores input.
			if (this.th_ != null)
			{
				return true;
			}
			// value1_ is reset here, after the thread has finished.
			this.value1_ = 0;
			java.util.Vector<data.Campaign> campaigns = apdat_.player_.GetActiveCampaign();
			if (campaigns.Size() <= 0)
			{
				this.Push(MakeDialog(bririlin.unity.util.Language.TranslateText("現在ｷｬﾝﾍﾟｰﾝはありません。<br>また明日も見にきてね。", true)));
				return this.Pop();
			}
			this.SlipScrollControl(campaigns.Size(), 3, TYPE_BUILD_WHARF_BLOCK);
			if (this.processStep_ == 2)
			{
				// Action opens the detail overlay with the cursor on its first option, but only
				// when select_ is a valid index into the active list.
				if (canvas_.CheckKeyPulse(Def.KY_ACTION) && ext.util.Lib.CheckLength(campaigns, select_))
				{
					this.value2_ = 0;
					this.processStep_ = 3;
					return true;
				}
				if (canvas_.CheckKeyPulse(2))
				{
					// Friend view gets the same vector object, not a copy, so it shows the data
					// loaded here.
					SubForm subForm = new SubForm(TYPE_CAMPAIGN_FRIEND);
					subForm.campaignFriend_ = this.campaignFriend_;
					return base.Push(subForm);
				}
				// Manual refresh is only accepted once the cooldown in ints[14] has reached 0 or
				// below. It starts the thread with value1_ = 1.
				if (canvas_.CheckKeyPulse(4) && apdat_.sysSave_.ints[14] <= 0)
				{
					this.value1_ = 1;
					this.th_ = new java.lang.JThread(this);
					this.th_.Start();
					return true;
				}
				if (apdat_.IsPushSoftLabel(3))
				{
					return this.Pop();
				}
			}
			else if (this.processStep_ == 3)
			{
				if (canvas_.CheckKeyRepeat(Def.KY_UP) || canvas_.CheckKeyRepeat(Def.KY_DOWN))
				{
					// Only two options exist (claim and back), so both up and down simply toggle
					// value2_ between 0 and 1.
					this.value2_ = (this.value2_ + 1) % 2;
				}
				if (canvas_.CheckKeyPulse(Def.KY_ACTION))
				{
					if (!ext.util.Lib.CheckLength(campaigns, this.select_))
					{
						return this.Pop();
					}
					data.Campaign campaign = campaigns.ElementAt(this.select_);
					// Step is set back to 2 before any outcome, so every dialog, the back option
					// (value2_ 1) and a grant all return to the list.
					this.processStep_ = 2;
					if (this.value2_ == 0)
					{
						// State 0 is already claimed, 1 is claimable and 2 is not yet achieved.
						// These are the same three states the detail overlay labels.
						int state = campaign.IsGetState();
						if (state == 0)
						{
							return base.Push(MakeDialog(bririlin.unity.util.Language.TranslateText("獲得済みです", true)));
						}
						if (state == 1)
						{
							// bonus_[0] selects the prize kind: 0 monster, 1 a single id, 2
							// equipment, 3 item. For kinds 0, 2 and 3, bonus_[1] is the id and
							// bonus_[2] the amount or experience.
							int bonusType = campaign.bonus_[0];
							if (bonusType == 0)
							{
								if (!apdat_.player_.IsAddFarmMonster())
								{
									return base.Push(MakeDialog(bririlin.unity.util.Language.TranslateText("ﾓﾝｽﾀｰ牧場が一杯です<br>整頓してから受取ってください", true)));
								}
							}
							else if (bonusType == 2)
							{
								EquipData equipData = apdat_.equipList_[campaign.bonus_[1]];
								if (!equipData.AddCheck(campaign.bonus_[2]))
								{
									return base.Push(MakeDialog(LT("<0>の最大数がこえます<br>整頓してから受取ってください", equipData.name_)));
								}
							}
							else if (bonusType == 3)
							{
								data.ItemData itemData = apdat_.itemList_[campaign.bonus_[1]];
								if (!itemData.AddCheck(campaign.bonus_[2]))
								{
									return base.Push(MakeDialog(LT("<0>の最大数がこえます<br>整頓してから受取ってください", itemData.name_)));
								}
							}
							// Campaign is marked claimed before the prize is handed out.
							campaign.get_ = 0;
							BririlinBase bririlinBase = BririlinBase.GetInstance();
							bririlinBase.AccessCounter(0, "campaign");
							if (bonusType == 0)
							{
								data.EnemyModel model = apdat_.enemyModelList_[campaign.bonus_[1]];
								int exp = campaign.bonus_[2];
								Monster monster = new Monster(model, 1, exp);
								apdat_.player_.AddFarmMonster(monster);
								Assets.MonkeyScript.MonkeyGameLog.SendGameHUODONGData(campaign.id_ + string.Empty, bonusType, campaign.bonus_[1], campaign.bonus_[2]);
								return base.Push(CreateGetMonster(monster));
							}
							int[] eventData = null;
							if (bonusType == 1)
							{
								eventData = new int[]
								{
									11,
									1,
									campaign.bonus_[1]
								};
								Assets.MonkeyScript.MonkeyGameLog.SendGameHUODONGData(campaign.id_ + string.Empty, bonusType, campaign.bonus_[1], 0);
							}
							else if (bonusType == 2)
							{
								eventData = new int[]
								{
									6,
									campaign.bonus_[1],
									campaign.bonus_[2]
								};
								Assets.MonkeyScript.MonkeyGameLog.SendGameHUODONGData(campaign.id_ + string.Empty, bonusType, campaign.bonus_[1], campaign.bonus_[2]);
							}
							else if (bonusType == 3)
							{
								eventData = new int[]
								{
									12,
									campaign.bonus_[1],
									campaign.bonus_[2]
								};
								Assets.MonkeyScript.MonkeyGameLog.SendGameHUODONGData(campaign.id_ + string.Empty, bonusType, campaign.bonus_[1], campaign.bonus_[2]);
							}
							// A bonus type outside 0 to 3 leaves eventData null. The prize is then
							// marked claimed but no grant event is pushed, and true is returned.
							return eventData == null || base.Push(CretateGetEvent(eventData, true));
						}
						else if (state == 2)
						{
							return base.Push(MakeDialog(bririlin.unity.util.Language.TranslateText("まだ討伐数の条件を<br>満たしていません", true)));
						}
					}
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					this.processStep_ = 2;
					return true;
				}
			}
			return true;
		}

		/// <summary>
		/// Draws the connecting screen while th_ is running, otherwise the list. In step 3 it also
		/// draws the detail overlay on top.
		/// </summary>
		private void DrawCampaign(bririlin.unity.ui.Graphics g)
		{
			if (this.th_ != null)
			{
				DrawConnect(g, bririlin.unity.util.Language.TranslateText("通信中", true), this.loopCounter_);
				return;
			}
			// Touch regions and the scroll bar are only registered in step 2, so taps are inert
			// while the overlay is open.
			bool isTouch = this.processStep_ == 2;
			base.DrawWindowBase(g, 234, 188, 0, -2, LT("みんなで討伐ｷｬﾝﾍﾟｰﾝ"), 24, true);
			this.campaignChar_[0].crew_.Draw(g, TYPE_BUILD_WHARF_BLOCK - ((!Jp()) ? 12 : 0), 0, 0, TYPE_GOOD_BYE, this.loopCounter_ % apdat_.resBody_.seb[TYPE_GOOD_BYE].GetMaxFrame());
			this.campaignChar_[1].crew_.Draw(g, 190 + ((!Jp()) ? 11 : 0), 0, 0, TYPE_SET_SKILL, this.loopCounter_ % apdat_.resBody_.seb[TYPE_SET_SKILL].GetMaxFrame());
			java.util.Vector<data.Campaign> campaigns = apdat_.player_.GetActiveCampaign();
			if (isTouch)
			{
				this.AddTouchSlipScroll(g, 4, 2, 217, 137, TYPE_BUILD_WHARF_BLOCK, campaigns.Size(), 4);
				this.DrawSlipScroll(g, 224, 3, 137, campaigns.Size(), 4);
			}
			// At most four rows are drawn starting from scrollValue_. Each row sits at i *
			// TYPE_BUILD_WHARF_BLOCK minus the camera offset camY_, clipped to the list area.
			for (int i = this.scrollValue_; i < this.scrollValue_ + 4; i++)
			{
				if (i >= campaigns.Size())
				{
					break;
				}
				g.SetClip(4.0f, 2.0f, 217.0f, 137.0f);
				this.DrawCampaignBox(g, campaigns.ElementAt(i), 4, 2 + (i * TYPE_BUILD_WHARF_BLOCK - (int)this.camY_), i == this.select_, i, null, isTouch, false);
			}
			g.ClearClip();
			g.SetColor(148, TYPE_NET_BATTLE_GET_CREW, 24);
			g.DrawRect(4.0f, 140.0f, 225.0f, 44.0f);
			g.SetColor(214, 174, TYPE_WEB);
			g.DrawRect(5.0f, 141.0f, 223.0f, 42.0f);
			g.SetColor(255, 235, 206);
			g.FillRect(6.0f, 142.0f, 222.0f, 41.0f);
			g.SetColor(main.AppData.COLOR_FONT_BLACK);
			g.DrawString(LF("9,,+2"), LT("ﾌﾚﾝﾄﾞの討伐数も加算されます"), 117f, 149f, 2);
			g.SetColor(PARAM_BOX_W, 184, 162);
			g.DrawString(LF("9,,+2"), LT("ｷｬﾝﾍﾟｰﾝ開始後に討伐した数が対象です"), 117f, 166f, 2);
			apdat_.resWindow_.DrawSeb(g, 4.0f, 188.0f, TYPE_NET_BATTLE_DATA);
			g.SetColor(255, 255, 255);
			g.DrawString(LF("9,,+2"), LT("ﾌﾚﾝﾄﾞ討伐状況"), 58f, 196f, 2);
			if (isTouch)
			{
				surface.GameView.AddTouch(g, 4, 4, 188, TYPE_FREE_EDIT_FORCE, 27, 1);
			}
			apdat_.resWindow_.DrawSeb(g, 119f, 188f, TYPE_NET_BATTLE_DATA);
			// Update button is greyed out and not touchable while the cooldown in ints[14] is
			// still positive.
			bool canUpdate = apdat_.sysSave_.ints[14] <= 0;
			g.SetColor((!canUpdate) ? bririlin.unity.ui.Graphics.GetColorOfRGB(TYPE_DEBUG_CAMPAIGN_LOG, TYPE_DEBUG_CAMPAIGN_LOG, TYPE_DEBUG_CAMPAIGN_LOG) : bririlin.unity.ui.Graphics.GetColorOfRGB(255, 255, 255));
			string label = LT("更新する");
			if (!canUpdate)
			{
				int remain = apdat_.sysSave_.ints[14];
				// Remaining cooldown is shown as whole units of TYPE_OPEN_LAND_AREA, a colon, then
				// the remainder padded to two digits. With D = TYPE_OPEN_LAND_AREA, a remainder of
				// 3*D+5 reads "3:05".
				label = label + " " + (remain / TYPE_OPEN_LAND_AREA) + ":" + bririlin.unity.util.StringUtil.FormatString(string.Empty + remain % TYPE_OPEN_LAND_AREA, 2, '0');
			}
			g.DrawString(LF("10,,+1"), label, 173f, 196f, 2);
			if (canUpdate)
			{
				if (isTouch)
				{
					surface.GameView.AddTouch(g, 4, TYPE_CHEER_CMD_CHANGE, 188, TYPE_FREE_EDIT_FORCE, 27, 2);
				}
			}
			if (this.processStep_ == 3)
			{
				FillFullAlpha(g);
				ext.util.Lib.SetCenterOrigin(g);
				int offsetY = -20;
				// Overlay reads the selected campaign directly; ProCampaign only enters step 3
				// after checking select_ against the list.
				data.Campaign campaign = campaigns.ElementAt(this.select_);
				apdat_.DrawSubBox(g, 24, TYPE_PIRATE_SHIP + offsetY, 193, 26);
				g.SetColor(255, 255, 255);
				g.DrawString(LF("10,,+1"), LT("景品:") + campaign.GetPrizeName(), 120f, (float)(TYPE_NET_BATTLE_START + offsetY), 2);
				int boxX = 0;
				int boxY = TYPE_FINAL_EVO + offsetY;
				int boxW = 240;
				int boxH = TYPE_WHARF_SMITH + Math.Abs(offsetY);
				ext.util.Lib.FillGradationRectV(g, boxX, boxY, boxW, boxH, ext.util.Lib.GetColorOfRGB(247, 218, TYPE_LOTTERY), ext.util.Lib.GetColorOfRGB(255, 253, 201), 2);
				g.SetColor(214, 152, TYPE_QUEST_CLEAR);
				g.FillRect((float)boxX, (float)boxY, (float)boxW, 1f);
				g.FillRect((float)boxX, (float)(boxY + boxH), (float)boxW, 1f);
				campaign.DrawPrize(g, TYPE_OPEN_LAND_MAP, boxY + TYPE_WHARF_SHOP_SELECT, this.loopCounter_);
				string[] labels = new string[]
				{
					string.Empty,
					bririlin.unity.util.Language.TranslateText("もどる", true)
				};
				// First button label follows IsGetState; the second is always the back option.
				int state = campaign.IsGetState();
				if (state == 0)
				{
					labels[0] = bririlin.unity.util.Language.TranslateText("獲得済み", true);
				}
				if (state == 1)
				{
					labels[0] = bririlin.unity.util.Language.TranslateText("うけとる", true);
				}
				if (state == 2)
				{
					labels[0] = bririlin.unity.util.Language.TranslateText("未達成", true);
				}
				for (int i = 0; i < labels.Length; i++)
				{
					// Highlight follows value2_, which ProCampaign toggles with up and down.
					this._drawSelectBox(g, labels[i], TYPE_RESTORE, boxY + 9 + i * 33, i == this.value2_, Drug(983040 | i));
				}
				apdat_.DrawSubBox(g, boxX + 2, boxY + TYPE_INSTALL_BONUS, 236, 26);
				g.SetColor(255, 255, 255);
				g.DrawString(LF("10,,+2"), LT("※期限を過ぎると受け取れません※"), (float)(boxX + 2 + TYPE_CHEER_CMD_LVUP), (float)(boxY + TYPE_INSTALL_BONUS + 7), 2);
			}
		}

		/// <summary>
		/// Draws one campaign row. With a friend or myData it shows progress bars and a kill count;
		/// without both it shows the list layout with name, deadline and claim button. front
		/// registers the row's touch area and lets the focus cursor appear.
		/// </summary>
		private void DrawCampaignBox(bririlin.unity.ui.Graphics g, data.Campaign c, int x, int y, bool focus, int select, CampaignFriend friend, bool front, bool myData)
		{
			int left = x;
			int top = y;
			int width = TYPE_START_GAME;
			int height = TYPE_MEDAL_SHOP;
			g.SetColor(209, 226, 255);
			g.DrawRect((float)left, (float)top, (float)(width - 1), (float)(height - 1));
			g.SetColor(TYPE_QUEST_CLEAR, TYPE_FREE_EDIT_FORCE, 231);
			g.DrawRect((float)(left + 1), (float)(top + 1), (float)(width - 2 - 1), (float)(height - 2 - 1));
			g.ClipRect(left + 2, top + 2, width - 4, height - 4, true);
			this.resEvent_.DrawSeb(g, (float)x, (float)(y - 25), 0);
			// Target model animates only on the focused row; other rows stay on frame 0.
			int frame = (!focus) ? 0 : (this.loopCounter_ % apdat_.resEnemy_.seb[2].GetMaxFrame());
			c.GetTargetModel()[0].Draw(g, left + width / 2, top + height - 5, 0, 2, frame);
			apdat_.resGame_.DrawSeb(g, (float)(left + 30), (float)(top + 9), TYPE_PICTURE_BOOK_DETAIL);
			g.PopClip();
			if (friend != null || myData)
			{
				g.SetColor(0, 0, 0);
				g.FillRect((float)(left + 5), (float)(top + 3), 48f, 3f);
				// Red bar is the campaign total against targetNum_. Green bar is drawn over it
				// with the single player's or friend's share, so the red part left visible is what
				// others contributed.
				int ratio = ext.util.Lib.GetRatio((long)c.GetTotalNum(), (long)c.targetNum_);
				g.SetColor(225, 10, 10);
				g.FillRect((float)(left + 5), (float)(top + 3), (float)(TYPE_WHARF_BUILD_END * ratio / TYPE_MEDAL_HISTORY), 3f);
				int val = 0;
				if (myData)
				{
					val = c.GetNum();
				}
				else
				{
					// Friend count comes from the last campaignInfo_ entry whose id matches this
					// campaign, and stays 0 if none matches.
					for (int i = 0; i < friend.campaignInfo_.Length; i++)
					{
						if (c.id_ == friend.campaignInfo_[i][0])
						{
							val = friend.campaignInfo_[i][1];
						}
					}
				}
				ratio = ext.util.Lib.GetRatio((long)val, (long)c.targetNum_);
				g.SetColor(10, 225, 10);
				g.FillRect((float)(left + 5), (float)(top + 3), (float)(TYPE_WHARF_BUILD_END * ratio / TYPE_MEDAL_HISTORY), 3f);
			}
			apdat_.DrawNumImage(g, 31, c.GetTotalNum(), left + width - 11 - 2 + ((!Jp()) ? 10 : 0), top + height - 12, 0, 4);
			if (Jp())
			{
				apdat_.resWindow_.DrawSeb(g, (float)(left + width - 10 - 2), (float)(top + height - 12), TYPE_SUGOROKU_STAGE_SELECT);
			}
			int frameX = x + TYPE_OPEN_LAND_AREA;
			int frameY = y;
			int frameW = 157;
			int frameH = TYPE_MEDAL_SHOP;
			system.form.BillingForm.DrawExFrame(g, frameX, frameY, frameW, frameH);
			if (friend != null || myData)
			{
				g.SetColor(main.AppData.COLOR_FONT_BLACK);
				g.DrawString(c.GetTargetModel()[0].name_, (float)(frameX + 7), (float)(frameY + 11));
				g.SetColor(153, 141, TYPE_GET_TAP_JOY);
				g.DrawString(bririlin.unity.util.Language.TranslateText("討伐数", true), (float)(frameX + 9), (float)(frameY + 29));
				int count = 0;
				if (myData)
				{
					count = c.GetNum();
				}
				else
				{
					for (int j = 0; j < friend.campaignInfo_.Length; j++)
					{
						if (c.id_ == friend.campaignInfo_[j][0])
						{
							count = friend.campaignInfo_[j][1];
						}
					}
				}
				g.DrawString(LT("<0>体", main.AppData.CommaSeparate(count)), (float)(frameX + 150), (float)(frameY + 29), 4);
			}
			else
			{
				// Drawing a campaign with new_ == 0 also clears its newDelete_ flag as a side
				// effect.
				if (c.new_ == 0)
				{
					c.newDelete_ = 0;
					apdat_.resCom_.DrawSeb(g, (float)(frameX + 2), (float)(frameY + 2), 13);
				}
				g.SetColor(main.AppData.COLOR_FONT_BLACK);
				g.DrawString(LF("10,,+1"), c.name_, (float)(frameX + frameW / 2), (float)(frameY + 10), 2);
				if (c.get_ == 1)
				{
					g.SetColor(169, 169, 169);
					string text = string.Empty;
					// Value is treated as remaining seconds. 90000 gives days = 1 and shows 2 days
					// left. 3725 gives days = 0, hours 1, minutes 2, seconds 5, shown as 1:02:05.
					long startDateSec = c.GetStartDateSec();
					long days = startDateSec / 86400L;
					if (0L < days)
					{
						g.DrawString(LF("9,-1,+2"), LT("期限:残り<0>日", string.Empty + (days + 1L)), (float)(frameX + 5), (float)(frameY + frameH - 17));
					}
					else
					{
						long hours = (startDateSec - days * 24L * 60L * 60L) / 3600L;
						long minutes = (startDateSec - days * 24L * 60L * 60L) % 3600L / 60L;
						long seconds = (startDateSec - days * 24L * 60L * 60L) % 3600L % 60L;
						text = text + hours + ":";
						text = text + bririlin.unity.util.StringUtil.FormatString(string.Empty + minutes, 2, '0') + ":";
						text += bririlin.unity.util.StringUtil.FormatString(string.Empty + seconds, 2, '0');
						g.DrawString(LF("9,-1,+2"), LT("期限:") + text, (float)(frameX + 5), (float)(frameY + frameH - 17));
					}
				}
				int buttonX = frameX + TYPE_NET_RANK_UP - 1;
				int buttonY = frameY + 26;
				int buttonW = TYPE_GOOD_BYE;
				int buttonH = 17;
				g.SetColor(208, 204, 255);
				g.DrawRect((float)buttonX, (float)buttonY, (float)(buttonW - 1), (float)(buttonH - 1));
				g.SetColor((c.get_ != 1) ? bririlin.unity.ui.Graphics.GetColorOfRGB(208, 204, 255) : bririlin.unity.ui.Graphics.GetColorOfRGB(238, 237, 255));
				g.FillRect((float)(buttonX + 1), (float)(buttonY + 1), (float)(buttonW - 2), (float)(buttonH - 2));
				g.SetColor((c.get_ != 1) ? bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30) : bririlin.unity.ui.Graphics.GetColorOfRGB(242, TYPE_CHEER_CMD_CHANGE, 170));
				string buttonLabel = string.Empty;
				int state = c.IsGetState();
				// get_ == 1 means not yet claimed. The label alternates every 12 frames between
				// two texts, and only when the prize is claimable (state 1).
				if (c.get_ == 1)
				{
					buttonLabel = bririlin.unity.util.Language.TranslateText("景品はｺﾁﾗ", true);
					if (state == 1 && this.loopCounter_ / 12 % 2 == 0)
					{
						buttonLabel = bririlin.unity.util.Language.TranslateText("うけとる", true);
					}
				}
				else
				{
					buttonLabel = bririlin.unity.util.Language.TranslateText("獲得済み", true);
				}
				g.DrawString(LF("9,,+2"), buttonLabel, (float)(buttonX + buttonW / 2), (float)(buttonY + 3), 2);
			}
			if (front)
			{
				// Touch id combines the 131072 flag with the row index.
				this.AddTouchSlipClick(g, x, y, 217, TYPE_MEDAL_SHOP, 131072 | select);
			}
			if (focus && front)
			{
				g.ClearClip();
				apdat_.resCom_.DrawSeb(g, (float)(frameX + 157), (float)(frameY + 23), 3);
			}
		}

		/// <summary>
		/// Page 0 of the friend view is the player's own data; pages 1..n are the entries of
		/// campaignFriend_.
		/// </summary>
		private void InitCampaignFriend()
		{
			this.SetEvent(5);
		}

		private bool ProCampaignFriend()
		{
			java.util.Vector<data.Campaign> campaigns = apdat_.player_.GetActiveCampaign();
			if (campaigns.Size() <= 0)
			{
				return this.Pop();
			}
			this.SlipScrollControl(campaigns.Size(), 3, TYPE_BUILD_WHARF_BLOCK);
			// Page count is friends plus one for the player's own page. Left and right wrap
			// around: with two friends there are 3 pages, and left from page 0 goes to page 2.
			int pageCount = this.campaignFriend_.Size() + 1;
			if (canvas_.CheckKeyRepeat(Def.KY_LEFT))
			{
				this.focus_ = (this.focus_ - 1 + pageCount) % pageCount;
			}
			if (canvas_.CheckKeyRepeat(Def.KY_RIGHT))
			{
				this.focus_ = (this.focus_ + 1 + pageCount) % pageCount;
			}
			return !apdat_.IsPushSoftLabel(3) || this.Pop();
		}

		private void DrawCampaignFriend(bririlin.unity.ui.Graphics g)
		{
			base.DrawWindowBase(g, 234, 188, 0, -2, bririlin.unity.util.Language.TranslateText("ﾌﾚﾝﾄﾞの討伐状況", true), 24, true);
			java.util.Vector<data.Campaign> campaigns = apdat_.player_.GetActiveCampaign();
			apdat_.DrawSubBox(g, 3, 3, 228, TYPE_MEDAL_SHOP);
			CampaignFriend campaignFriend = null;
			string pageText = string.Empty;
			// Page indicator and arrows appear only when at least one friend entry exists.
			if (1 < this.campaignFriend_.Size() + 1)
			{
				pageText = string.Concat(new object[]
				{
					" ",
					this.focus_ + 1,
					"/",
					this.campaignFriend_.Size() + 1
				});
				this.DrawLRArrow(g, 26, 15, 183);
			}
			if (this.focus_ == 0)
			{
				system.friend.ui.FriendData friendData = system.friend.ui.FriendData.GetInstance();
				g.SetColor(255, 255, 255);
				g.DrawString(bririlin.unity.util.Language.TranslateText("自分 ", true) + friendData.GetFriendName() + pageText, 117f, 11f, 2);
				// Rank is shown as at least 1 even when stored lower.
				g.DrawString(string.Concat(new object[]
				{
					bririlin.unity.util.Language.TranslateText("Net海賊ﾗﾝｸ ", true),
					(apdat_.player_.netManager_.netBattleRank_ >= 1) ? apdat_.player_.netManager_.netBattleRank_ : 1
				}), 22f, 29f);
			}
			else
			{
				campaignFriend = this.campaignFriend_.ElementAt(this.focus_ - 1);
				g.SetColor(255, 255, 255);
				g.DrawString(bririlin.unity.util.Language.TranslateText("ﾌﾚﾝﾄﾞ ", true) + campaignFriend.friendName_ + pageText, 117f, 11f, 2);
				g.DrawString(string.Concat(new object[]
				{
					bririlin.unity.util.Language.TranslateText("Net海賊ﾗﾝｸ ", true),
					(campaignFriend.netRank_ >= 1) ? campaignFriend.netRank_ : 1
				}), 22f, 29f);
				g.DrawString(bririlin.unity.util.Language.TranslateText("ﾛｸﾞｲﾝ ", true) + system.form.FriendForm.GetBootTime(apdat_.player_.GetTime(), (long)campaignFriend.loginTime_), 217f, 27f, 4);
			}
			this.AddTouchSlipScroll(g, 4, TYPE_WHARF_BUILD_END, 217, 137, TYPE_BUILD_WHARF_BLOCK, campaigns.Size(), 4);
			this.DrawSlipScroll(g, 224, TYPE_WHARF_BLOCK_LV_LIMIT, 136, campaigns.Size(), 4);
			for (int i = this.scrollValue_; i < this.scrollValue_ + 4; i++)
			{
				if (i >= campaigns.Size())
				{
					break;
				}
				g.SetClip(4.0f, 48f, 217f, 137f);
				// Rows are shifted down one extra row height to leave room for the header box.
				// myData is true only on page 0, where campaignFriend stays null.
				this.DrawCampaignBox(g, campaigns.ElementAt(i), 4, 2 + (i * TYPE_BUILD_WHARF_BLOCK - (int)this.camY_) + TYPE_BUILD_WHARF_BLOCK, i == this.select_, i, campaignFriend, true, this.focus_ == 0);
			}
			g.ClearClip();
			apdat_.DrawSubBox(g, -1, 189, 236, 26);
			g.SetColor(255, 255, 255);
			g.DrawString(LF("9,,+2"), LT("ｷｬﾝﾍﾟｰﾝ開始後に討伐した数が対象です"), 117f, 197f, 2);
		}

		/// <summary>
		/// Creates the egg item-list form and stores the egg in object_ for later use by that form.
		/// </summary>
		public static SubForm CreateInEggUseItem(Egg egg)
		{
			SubForm subForm = new SubForm(TYPE_EGG_IN_ITEM_LIST);
			subForm.object_ = egg;
			return subForm;
		}

		/// <summary>
		/// Starts on tab 2 in mode 3, loads that tab's item list into ary1_ and gives ary2_ an
		/// empty vector.
		/// </summary>
		private void InitEggInItemList()
		{
			this.tab_ = 2;
			this.mode_ = 3;
			this.ary1_ = this.GetItemList(this.tab_);
			this.ary2_ = new java.util.Vector();
		}
	}
}
