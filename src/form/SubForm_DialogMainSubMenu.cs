/*
 * Draws and steps the message dialog and the main sub-menu of the multi-purpose `SubForm`, and
 * routes each frame's drawing to the renderer chosen by `type_`. `_draw` first decides whether
 * this form may paint at all, using `formMan_`'s form stack, `wait_`/`waitArg_` and the menu flag.
 * Only then does it call the drawer for `type_`. Dialogs are built by the `MakeDialog` factories,
 * read input in `ProDialog` and are painted by `DrawDialog`. The sub-menu (`type_` 30) is built by
 * `CreateMainSubMenu`, filled by `InitMainSubMenu` according to `mode_`, and handled by
 * `ProMainSubMenu`, which turns the chosen entry's action code into a follow-up form stored in
 * `dialog_`.
 */
using System;
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.lang;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using Assets.MonkeyScript;
using kfw.panel;
using java.lang;
using java.util;

namespace form
{
    public partial class SubForm : MyFormBase, java.lang.JRunnable
    {
        /// <summary>
        /// Per-frame paint entry. `current` marks the form being drawn as the active one. The
        /// method first may redraw the form beneath, then applies visibility rules that can end
        /// drawing early, and finally dispatches on `type_`. Types with no branch, and types 3, 8,
        /// 9, 10, 18 and 19, paint nothing here.
        /// </summary>
        private void _draw(Graphics g, bool current)
        {
            // Any exception thrown while drawing the underlying form is swallowed, so the
            // visibility checks and this form's own drawing still run.
            try
            {
                // While this form is waiting with `waitArg_` 1, the form directly below it in
                // `formMan_` is painted first, so it stays visible behind this one.
                if ((wait_ > 0) && (waitArg_ == 1))
                {
                    int formIndex = formMan_.GetFormIndex(this);
                    // Index 0 has no form beneath it, so nothing is redrawn for the bottom form.
                    if (formIndex > 0)
                    {
                        FormBase form = formMan_.GetForm(formIndex - 1);
                        SubForm subForm = null;
                        // An id of 4 identifies another `SubForm`; only then is the cast done, so
                        // other form classes are drawn without touching `waitArg_`.
                        if (form.GetId() == 4)
                        {
                            subForm = (SubForm) form;
                        }
                        if (subForm != null)
                        {
                            // Setting the lower `SubForm`'s `waitArg_` to 1 for the duration of
                            // its `Draw` keeps it out of the stack-visibility branch below, which
                            // runs only when `waitArg_` is 0. Its own waiting block then still
                            // applies if its `wait_` is positive, so a chain of waiting forms
                            // redraws downward.
                            subForm.waitArg_ = (bririlin.unity.secure.XInt) 1;
                        }
                        form.Draw(g);
                        if (subForm != null)
                        {
                            // Reset right after drawing. A value of 0 on the lower form is the
                            // normal state that its own `_draw` tests against.
                            subForm.waitArg_ = (bririlin.unity.secure.XInt) 0;
                        }
                    }
                }
            }
            catch (System.Exception exception)
            {
            }
            // `forceDraw_` bypasses every visibility rule and goes straight to the type dispatch.
            if (!forceDraw_)
            {
                // Hidden-until-active forms and forms still waiting paint nothing of their own;
                // any redraw of the form beneath has already happened above.
                if (untilActiveHide_ || (wait_ > 0))
                {
                    return;
                }
                if (waitArg_ == 0)
                {
                    // This check applies only to an active, non-menu form that is not on top of
                    // the stack. Such a form is drawn only beneath a chain of menu `SubForm`s.
                    if ((current && !IsMenu()) && !apdat_.IsTopForm(this))
                    {
                        FormBase form2 = formMan_.GetTopForm();
                        // If the top form is not a `SubForm`, it fully hides this one.
                        if (form2.GetId() != 4)
                        {
                            return;
                        }
                        SubForm form3 = (SubForm) form2;
                        // Together with the next test, drawing continues only when the top is a
                        // menu `SubForm` whose `type_` differs from this one. A non-menu top with
                        // a different type returns here. A top of the same type returns on the
                        // next test, whether it is a menu or not.
                        if (!form3.IsMenu() && (form3.type_ != type_))
                        {
                            return;
                        }
                        if (!apdat_.IsTopForm(this) && (form3.type_ == type_))
                        {
                            return;
                        }
                        // Walks down from the second-highest index until this form is found. Every
                        // form in between must also be a menu `SubForm`, otherwise this form is
                        // covered and skips drawing. If this form is never met, the walk reaches
                        // index 0 under the same rule.
                        for (int i = formMan_.GetFormsNum() - 2; i >= 0; i--)
                        {
                            form2 = formMan_.GetForm(i);
                            if (form2 == this)
                            {
                                break;
                            }
                            if ((form2.GetId() != 4) || !((SubForm) form2).IsMenu())
                            {
                                return;
                            }
                        }
                    }
                }
            }
            // `font` is not read again in this method; each drawer fetches what it needs from `g`.
            Font font = g.GetFont(null);
            // Types 1, 6 and 11 share the message-dialog renderer. 1 comes from `MakeDialog`, 11
            // from `MakeNoMymenu`, and for 6 `DrawDialog` hides the buttons unless `saveState_` is
            // 2.
            if (((type_ == 1) || (type_ == 6)) || (type_ == 11))
            {
                DrawDialog(g);
            }
            else if (type_ == 2)
            {
                // Type 2 is the only type that draws two layers: the main menu, then
                // `F_DrawZhouBian` on top of it.
                DrawMainMenu(g);
                F_DrawZhouBian(g);
            }
            else if (type_ == 12)
            {
                // Type 12 reuses the generic menu drawer with argument 1.
                DrawMenu(g, 1);
            }
            else if (type_ == 0)
            {
                DrawTalk(g);
            }
            else if (type_ != 3)
            {
                if (type_ == 4)
                {
                    DrawConfig(g);
                }
                else if ((type_ == 7) || (type_ == TYPE_INFORMATION))
                {
                    DrawNews(g);
                }
                else
                {
                    // Types 8, 9 and 10 have no drawer in this dispatch and end the frame without
                    // painting.
                    if ((((type_ == 8) || (type_ == 9)) || (type_ == 10)))
                    {
                        return;
                    }
                    if (type_ == 13)
                    {
                        DrawNewGame(g);
                    }
                    else if (type_ == 15)
                    {
                        DrawFriendList(g);
                    }
                    else if (type_ == 16)
                    {
                        DrawFriendParamDetail(g);
                    }
                    else if (type_ == 17)
                    {
                        DrawEditForce(g);
                    }
                    else
                    {
                        // Types 18 and 19 likewise paint nothing here.
                        if (((type_ == 18) || (type_ == 19)))
                        {
                            return;
                        }
                        if (type_ == 14)
                        {
                            // The build and wharf-destination drawers also receive `current`, so
                            // they can draw differently when they are not the active form.
                            DrawBuild(g, current);
                        }
                        else if (type_ == 20)
                        {
                            DrawCityInfo(g);
                        }
                        else if (type_ == 21)
                        {
                            DrawWharfDestSelect(g, current);
                        }
                        else if (type_ == 22)
                        {
                            DrawGetServerTime(g);
                        }
                        else if (type_ == 23)
                        {
                            DrawDepartureEvent(g);
                        }
                        else if (type_ == 24)
                        {
                            DrawBarSelectNewCrew(g);
                        }
                        else if (type_ == 25)
                        {
                            DrawHideAreaOpen(g);
                        }
                        else if (type_ == 26)
                        {
                            DrawShipGetEvent(g);
                        }
                        else if (type_ == 27)
                        {
                            DrawLandSearchArea(g);
                        }
                        else if (type_ == 28)
                        {
                            DrawSail(g);
                        }
                        else if (type_ == 29)
                        {
                            DrawItemList(g);
                        }
                        else if (type_ == 30)
                        {
                            // Type 30 is the form made by `CreateMainSubMenu`; its list comes from
                            // `InitMainSubMenu`.
                            DrawMainSubMenu(g);
                        }
                        else if (type_ == 31)
                        {
                            DrawRoyalFamily(g);
                        }
                        else if (type_ == 32)
                        {
                            DrawTreasurePrize(g);
                        }
                        else if (type_ == 33)
                        {
                            DrawTreasureList(g);
                        }
                        else if (type_ == TYPE_PRIZE_TERM_LIST)
                        {
                            DrawPrizeTermList(g);
                        }
                        else if (type_ == TYPE_TREASURE_LV_UP_DIALOG)
                        {
                            DrawTreasureLvUpDialog(g);
                        }
                        else if (type_ == TYPE_LOGIN_BONUS)
                        {
                            DrawLoginBonus(g);
                        }
                        else if (type_ == TYPE_PRIZON_CREW_LIST)
                        {
                            DrawPrizonCrewList(g);
                        }
                        else if (type_ == TYPE_DECIDE_NEW_FRIEND)
                        {
                            DrawDecideNewFriend(g);
                        }
                        else if (type_ == TYPE_BUILD_INFO)
                        {
                            DrawBuildInfo(g);
                        }
                        else if (type_ == TYPE_QUEST_CLEAR)
                        {
                            DrawQuestClear(g);
                        }
                        else if (type_ == TYPE_LOSE)
                        {
                            DrawLose(g);
                        }
                        else if (type_ == TYPE_ADD_SHIP_SIZE)
                        {
                            DrawAddShipSize(g);
                        }
                        else if (type_ == TYPE_VISIT_CITY_EVENT)
                        {
                            DrawVisitCityEvent(g);
                        }
                        else if (type_ == TYPE_MEDAL_SHOP)
                        {
                            DrawMedalShop(g);
                        }
                        else if (type_ == TYPE_BUILD_WHARF_BLOCK)
                        {
                            DrawBuildWharfBlock(g);
                        }
                        else if (type_ == TYPE_WHARF_SHOP_SELECT)
                        {
                            DrawWharfShopSelect(g);
                        }
                        else if (type_ == TYPE_WHARF_BUILD_END)
                        {
                            DrawWharfBuildEnd(g);
                        }
                        else if (type_ == TYPE_WHARF_BLOCK_LV_LIMIT)
                        {
                            DrawWharfBlockLvLimit(g);
                        }
                        else if (type_ == TYPE_WHARF_SHOP_BAR)
                        {
                            DrawWharfShopBar(g);
                        }
                        else if (type_ == TYPE_WHARF_QUEST)
                        {
                            DrawWharfQuest(g);
                        }
                        else if (type_ == 52)
                        {
                            DrawWharfShopItem(g);
                        }
                        else if (type_ == TYPE_WHARF_SMITH)
                        {
                            DrawWharfSmith(g);
                        }
                        else if (type_ == TYPE_OPEN_QUEST)
                        {
                            DrawOpenQuest(g);
                        }
                        else if (type_ == TYPE_OPEN_LAND_MAP)
                        {
                            DrawOpenLandMap(g);
                        }
                        else if (type_ == TYPE_GET_EVENT)
                        {
                            DrawGetEvent(g);
                        }
                        else if (type_ == TYPE_START_GAME)
                        {
                            DrawStartGame(g);
                        }
                        else if (type_ == TYPE_CITY_SIZE_UP)
                        {
                            DrawCitySizeUp(g);
                        }
                        else if (type_ == TYPE_RANK_UP)
                        {
                            DrawRankUp(g);
                        }
                        else if (type_ == TYPE_OPEN_LAND_AREA)
                        {
                            DrawOpenLandArea(g);
                        }
                        else if (type_ == TYPE_GOOD_BYE)
                        {
                            DrawGoodBye(g);
                        }
                        else if (type_ == TYPE_SET_SKILL)
                        {
                            DrawSetSkill(g);
                        }
                        else if (type_ == TYPE_JOB_CHANGE)
                        {
                            DrawJobChange(g);
                        }
                        else if (type_ == TYPE_USE_DRUG_ITEM)
                        {
                            DrawUseDrugItem(g);
                        }
                        else if (type_ == TYPE_DEBUG)
                        {
                            DrawDebug(g);
                        }
                        else if (type_ == TYPE_LOW_COST_DIALOG)
                        {
                            DrawLowCostDialog(g);
                        }
                        else if (type_ == TYPE_INFO)
                        {
                            DrawInfo(g);
                        }
                        else if (type_ == TYPE_MOVE_CAMERA)
                        {
                            DrawMoveCamera(g);
                        }
                        else if (type_ == TYPE_SUGOROKU)
                        {
                            DrawSugoroku(g);
                        }
                        else if (type_ == TYPE_SUGOROKU_ITEM)
                        {
                            DrawSugorokuItem(g);
                        }
                        else if (type_ == TYPE_WHARF_SHOP_EGG)
                        {
                            DrawWharfShopEgg(g);
                        }
                        else if (type_ == TYPE_EGG_LIST)
                        {
                            DrawEggList(g);
                        }
                        else if (type_ == TYPE_LOG_PAGE)
                        {
                            DrawLogPage(g);
                        }
                        else if (type_ == TYPE_EGG_IN_ITEM)
                        {
                            DrawEggInItem(g);
                        }
                        else if (type_ == TYPE_EGG_HATCHIN_EVENT)
                        {
                            DrawEggHatchingEvent(g);
                        }
                        else if (type_ == TYPE_INSTALL_BONUS)
                        {
                            DrawInstallBonus(g);
                        }
                        else if (type_ == TYPE_OPEN_MAIL)
                        {
                            UnityEngine.Debug.LogError("邮箱----------------------09-18------------------------003");
                            DrawMail(g);
                        }
                        else if (type_ == TYPE_TEAM_GET_EXP)
                        {
                            DrawTeamGetExp(g);
                        }
                        else if (type_ == TYPE_JOB_MASTER)
                        {
                            DrawJobMaster(g);
                        }
                        else if (type_ == TYPE_PIRATE_SHIP)
                        {
                            DrawPirateShip(g);
                        }
                        else if (type_ == TYPE_SURVEY_CLEAR)
                        {
                            DrawSurveyClear(g);
                        }
                        else if (type_ == TYPE_WHARF_SMITH_2)
                        {
                            DrawWharfSmith2(g);
                        }
                        else if (type_ == TYPE_SOFUKO_SHOP)
                        {
                            DrawSofukoShop(g);
                        }
                        else if (type_ == TYPE_SELECT_CANNON)
                        {
                            DrawSelectCannon(g);
                        }
                        else if (type_ == TYPE_ALL_SIGNAL)
                        {
                            DrawAllSignal(g);
                        }
                        else if (type_ == TYPE_NET_BATTLE_DATA)
                        {
                            // The network-battle screens, and the two campaign screens further
                            // down, are drawn only while `GameDefines.ISForShenHe` is false.
                            // Otherwise the form paints nothing for these types.
                            if (!GameDefines.ISForShenHe)
                            {
                                DrawNetBattleData(g);
                            }
                        }
                        else if (type_ == TYPE_NET_BATTLE_ENTRANCE)
                        {
                            if (!GameDefines.ISForShenHe)
                            {
                                DrawNetBattleEntrance(g);
                            }
                        }
                        else if (type_ == TYPE_NET_BATTLE_START)
                        {
                            if (!GameDefines.ISForShenHe)
                            {
                                DrawNetBattleStart(g);
                            }
                        }
                        else if (type_ == TYPE_EDIT_QUEST_FORCE)
                        {
                            DrawEditQuestForce(g);
                        }
                        else if (type_ == TYPE_NET_BATTLE)
                        {
                            if (!GameDefines.ISForShenHe)
                            {
                                DrawNetBattle(g);
                            }
                        }
                        else if (type_ == TYPE_NET_BATTLE_RESULT)
                        {
                            if (!GameDefines.ISForShenHe)
                            {
                                DrawNetBattleResult(g);
                            }
                        }
                        else if (type_ == TYPE_MEDAL_BANK)
                        {
                            DrawMedalBank(g);
                        }
                        else if (type_ == TYPE_NET_RANK_UP)
                        {
                            if (!GameDefines.ISForShenHe)
                            {
                                DrawNetRankUp(g);
                            }
                        }
                        else if (type_ == TYPE_AUTO_SAVE)
                        {
                            DrawAutoSave(g);
                        }
                        else if (type_ == TYPE_PICTURE_BOOK)
                        {
                            DrawPictureBook(g);
                        }
                        else if (type_ == TYPE_PICTURE_BOOK_DETAIL)
                        {
                            DrawPictureBookDetail(g);
                        }
                        else if (type_ == TYPE_SUGOROKU_STAGE_SELECT)
                        {
                            DrawSugorokuStageSelect(g);
                        }
                        else if (type_ == TYPE_WEB)
                        {
                            DrawWeb(g);
                        }
                        else if (type_ == TYPE_MEDAL_HISTORY)
                        {
                            DrawMedalHistory(g);
                        }
                        else if (type_ == TYPE_CAMPAIGN)
                        {
                            if(!GameDefines.ISForShenHe)
                            DrawCampaign(g);
                        }
                        else if (type_ == TYPE_CAMPAIGN_FRIEND)
                        {
                            if (!GameDefines.ISForShenHe)
                                DrawCampaignFriend(g);
                        }
                        else if (type_ == TYPE_EGG_IN_ITEM_LIST)
                        {
                            DrawEggInItemList(g);
                        }
                        else if (type_ == TYPE_NET_BATTLE_BONUS)
                        {
                            DrawNetBattleBonus(g);
                        }
                        else if (type_ == TYPE_NET_BATTLE_GET_CREW)
                        {
                            DrawNetBattleGetCrew(g);
                        }
                        else if (type_ == TYPE_CHECK_VERSION)
                        {
                            DrawCheckVersion(g);
                        }
                        else if (type_ == TYPE_CAMERA_MOVE_TO_EVENT)
                        {
                            DrawCameraMoveToEvent(g);
                        }
                        else if (type_ == TYPE_NET_BATTLE_RANK)
                        {
                            DrawNetBattleRank(g);
                        }
                        else if (type_ == TYPE_FREE_EDIT_FORCE)
                        {
                            DrawFreeEditForce(g);
                        }
                        else if (type_ == TYPE_NET_BATTLE_ITEM_LIST)
                        {
                            DrawNetBattleItemList(g);
                        }
                        else if (type_ == TYPE_FINAL_EVO)
                        {
                            DrawFinalEvo(g);
                        }
                        else if (type_ == TYPE_FINAL_EVO_EXE)
                        {
                            DrawFinalEvoExe(g);
                        }
                        else if (type_ == TYPE_FINAL_EVO_LIST)
                        {
                            DrawFinalEvoList(g);
                        }
                        else if (type_ == TYPE_LOTTERY)
                        {
                            DrawLottery(g);
                        }
                        else if (type_ == TYPE_GET_OLD_CREW)
                        {
                            DrawGetOldCrew(g);
                        }
                        else if (type_ == TYPE_QUEST_BATTLE)
                        {
                            DrawQuestBattle(g);
                        }
                        else if (type_ == TYPE_QUEST_BATTLE_LIST)
                        {
                            DrawQuestBattleList(g);
                        }
                        else if (type_ == TYPE_CHEER_CMD_LVUP)
                        {
                            DrawCheerCmdLvUp(g);
                        }
                        else if (type_ == TYPE_CHEER_CMD_CHANGE)
                        {
                            DrawCheerCmdChange(g);
                        }
                        else if (type_ == TYPE_BATTLE_OPTION)
                        {
                            DrawBattleOption(g);
                        }
                        else if (type_ == TYPE_UPDATE_INFO)
                        {
                            DrawUpdateInfo(g);
                        }
                        else if (type_ == TYPE_MONSTER_LOTTERY)
                        {
                            DrawMonsterLottery(g);
                        }
                        else if (type_ == TYPE_MEDAL_HISTORY_2)
                        {
                            DrawMedalHistory2(g);
                        }
                        else if (type_ == TYPE_RESTORE)
                        {
                            DrawRestore(g);
                        }
                        else if (type_ == TYPE_NEW_GAME_THREAD)
                        {
                            DrawNewGameThread(g);
                        }
                        else if (type_ == TYPE_GET_TAP_JOY)
                        {
                            DrawGetTapJoy(g);
                        }
                        else if (type_ == TYPE_MIGRATION)
                        {
                            DrawMigration(g);
                        }
                        else if (type_ == TYPE_MOVIE_STAMINA)
                        {
                            DrawMovieStamina(g);
                        }
                        else if (type_ == TYPE_DEBUG_CAMPAIGN_LOG)
                        {
                            DrawDebugCampaignLog(g);
                        }
                        else if (type_ == TYPE_MIGRATION_STATE)
                        {
                            DrawMigrationState(g);
                        }
                        else if (type_ == TYPE_BAN_OFF)
                        {
                            DrawBanOff(g);
                        }
                        else if (type_ == TYPE_AGREE_TO_HIGH_SCORE)
                        {
                            DrawAgreeToHighScore(g);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prepares the dialog fields read by `ProDialog` and `DrawDialog`: position and selection
        /// are reset to 0, and the text is stored as given.
        /// </summary>
        public void InitDialog(string text, string buttons)
        {
            x_ = y_ = 0;
            select_ = 0;
            text_ = text;
            // An empty button string is replaced by a single translated default label, so
            // `selectButtons_` always has at least one entry. The modulo arithmetic in `ProDialog`
            // depends on that length being non-zero.
            if (StringEx.Length(buttons) == 0)
            {
                buttons = Language.TranslateText("了解", true);
            }
            // Buttons are separated by tab characters. For example, two labels joined by `"\t"`
            // become a two-element array, and selection index 0 is the first label.
            selectButtons_ = StringUtil.Split(buttons, "\t");
        }

        /// <summary>
        /// Base factory for a plain message dialog. It uses type 1, which `_draw` routes to
        /// `DrawDialog`.
        /// </summary>
        public static SubForm MakeDialog(string text, string buttons)
        {
            SubForm form = new SubForm();
            form.type_ = 1;
            form.InitDialog(text, buttons);
            return form;
        }

        /// <summary>
        /// One-button dialog: the empty button string makes `InitDialog` fall back to its single
        /// default label.
        /// </summary>
        public static SubForm MakeDialog(string text)
        {
            SubForm form = MakeDialog(text, string.Empty);
            return form;
        }

        /// <summary>
        /// Like the two-argument form, but preselects a button. The quit and return-to-title
        /// confirmations in `ProMainSubMenu` pass 1, so the second button starts highlighted.
        /// </summary>
        public static SubForm MakeDialog(string text, string buttons, int defaultSelect)
        {
            SubForm form = MakeDialog(text, buttons);
            form.select_ = defaultSelect;
            return form;
        }

        /// <summary>
        /// Two-button dialog switched to type 11. In `ProDialog`, confirming the first button of a
        /// type-11 dialog also opens the site URL in the browser after the dialog closes.
        /// </summary>
        public static SubForm MakeNoMymenu(string text)
        {
            SubForm form = MakeDialog(text, Language.TranslateText("はい\tいいえ", true));
            form.type_ = 11;
            return form;
        }

        /// <summary>
        /// Per-frame input handler for message dialogs. It always returns true, and closing happens
        /// through `Pop`. Only the confirm path stores `result_`. Closing through soft label 3
        /// leaves `result_` at whatever value it already held.
        /// </summary>
        private bool ProDialog()
        {
            // When `dialogKiyaku_` is set, soft label 3 is shown, which is the label whose press
            // closes the dialog below.
            if (dialogKiyaku_)
            {
                SetSoftLabel(0, 3);
            }
            if (canvas_.CheckKeyRepeat(game.Def.KY_RIGHT))
            {
                // Right and left cycle through the buttons with wraparound. With 2 buttons and
                // `select_` 1, right gives (1+1)%2 = 0.
                select_ = (select_ + 1) % selectButtons_.Length;
            }
            else if (canvas_.CheckKeyRepeat(game.Def.KY_LEFT))
            {
                // Adding the length before the modulo keeps the index non-negative: with 3 buttons
                // and `select_` 0, left gives (0-1+3)%3 = 2.
                select_ = ((select_ - 1) + selectButtons_.Length) % selectButtons_.Length;
            }
            else if (canvas_.CheckKeyPulse(0x100000) || (bririlin.common.cfg.Config.DEBUG_CMD && canvas_.CheckKeyState(TYPE_USE_DRUG_ITEM)))
            {
                // The confirm key, or a held debug key when `Config.DEBUG_CMD` is on, records the
                // highlighted index as the dialog result before the form removes itself.
                result_ = select_;
                Pop();
                // `type_` and `result_` are still readable after `Pop`, so a type-11 dialog
                // confirmed on its first button opens `GameDefines.URL_SITE`.
                if ((type_ == 11) && (result_ == 0))
                {
                    Canvas.OpenBrowser(GameDefines.URL_SITE);
                }
            }
            else if (apdat_.IsPushSoftLabel(3))
            {
                Pop();
            }
            else if (apdat_.IsPushSoftLabel(TYPE_WHARF_SHOP_SELECT))
            {
            }
            return true;
        }

        /// <summary>
        /// Draws the dialog without the subscription advertisement.
        /// </summary>
        private void DrawDialog(Graphics g)
        {
            DrawDialog(g, false);
        }

        /// <summary>
        /// Paints the message window, its laid-out text and, where allowed, the centred button row
        /// with touch regions. `addSubButton` adds the subscription ad after the origin is
        /// restored.
        /// </summary>
        private void DrawDialog(Graphics g, bool addSubButton)
        {
            DrawWindow(g, 210, TYPE_NET_BATTLE_ITEM_LIST, Language.TranslateText("メッセージ", true), 12, 9, 28, WNDFLAG_BOX);
            // The caller's origin is saved so it can be put back before the ad is drawn. The
            // origin is restored only on that path; otherwise it stays at the dialog's centred
            // origin.
            int originX = g.GetOriginX();
            int originY = g.GetOriginY();
            // Centres a 240×240 dialog area in the game view. For example, a 480×320 view gives an
            // origin of (120, 40), and all later coordinates are relative to it.
            int x = (view_.GetGameWidth() - 240) / 2;
            int y = (view_.GetGameHeight() - 240) / 2;
            g.SetOrigin(x, y);
            int num5 = 0;
            // Rough line estimate: the piece counts of splitting on newline and on `<br>` are
            // added together.
            num5 = StringUtil.Split(text_, "\n").Length;
            num5 += StringUtil.Split(text_, "<br>").Length;
            int backgroundId = 6;
            // Longer text switches the text background from id 6 to 8. If each split yields one
            // piece for text without that separator, plain text sums to 2 and keeps 6, while one
            // break of either kind gives 3 and selects 8.
            if (2 < num5)
            {
                backgroundId += 2;
            }
            TextLayout.Draw(g, text_, 26f, 92f, 186f, 57f, Graphics.GetColorOfRGB(6, 6, 6), backgroundId, TYPE_PRIZE_TERM_LIST);
            Font font = g.GetFont(null);
            // The button row is skipped only for a type-6 dialog whose `saveState_` is not 2.
            // Every other dialog type always shows its buttons.
            if ((type_ != 6) || (saveState_ == 2))
            {
                int val = 0;
                // `val` becomes the widest button label in pixels, plus 2 below. It sets both the
                // highlight width and the spacing between buttons.
                for (int j = 0; j < selectButtons_.Length; j++)
                {
                    int num9 = font.StringWidth(selectButtons_[j]);
                    if (val < num9)
                    {
                        val = num9;
                    }
                }
                val += 2;
                int btnItemWidth = TYPE_SOFUKO_SHOP;
                // A label wider than the default slot widens the slot to 1.5× its width. For
                // example, `val` 42 becomes (42*15)/10 = 63.
                if (btnItemWidth < val)
                {
                    btnItemWidth = (val * 15) / 10;
                }
                // With three or more buttons the slot width is exactly the widest label, so the
                // row stays compact.
                if (2 < selectButtons_.Length)
                {
                    btnItemWidth = val;
                }
                for (int k = 0; k < selectButtons_.Length; k++)
                {
                    // Left-most button centre: the row is centred on the `TYPE_BATTLE_OPTION` x
                    // value. For 3 buttons of slot 42, the centres sit at that value −42, +0 and
                    // +42.
                    int num11 = TYPE_BATTLE_OPTION - (((selectButtons_.Length - 1) * btnItemWidth) / 2);
                    int btnItemX = num11 + (k * btnItemWidth);
                    // The selected button gets a filled highlight 10 pixels wider than the widest
                    // label, centred on its x and covering y 154–168.
                    if (k == select_)
                    {
                        g.SetColor(AppData.COLOR_COMMAND_BG);
                        g.FillRect((num11 + (k * btnItemWidth)) - ((val / 2) + 5), 154f, val + 10, 14f);
                    }
                    g.SetColor(Graphics.GetColorOfRGB(7, 7, 7));
                    if (k == select_)
                    {
                        g.SetColor(AppData.COLOR_COMMAND_TEXT);
                    }
                    // The last argument 2 is passed as the anchor, so each label is positioned
                    // relative to its button centre `btnItemX`.
                    g.DrawString(selectButtons_[k], btnItemX, 155f, 2);
                    if (selectButtons_.Length == 1)
                    {
                        // A single button registers touch code 4 without a rectangle. With several
                        // buttons, each button's own highlight rectangle is registered with code
                        // 0x20000 | its index, so a tap can be mapped back to the button.
                        surface.GameView.AddTouch(4);
                    }
                    else
                    {
                        surface.GameView.AddTouch(g, 3, ((num11 + (k * btnItemWidth)) - ((val / 2) + 5)), 154, val + 10, 14, 0x20000 | k);
                    }
                }
            }
            if (addSubButton)
            {
                g.SetOrigin(originX, originY);
                apdat_.DrawSubscriptionAd(g, TYPE_NET_BATTLE_GET_CREW, TYPE_GET_TAP_JOY, 1);
            }
        }

        /// <summary>
        /// Creates a type-30 form, drawn by `DrawMainSubMenu`. `mode_` chooses which entry list
        /// `InitMainSubMenu` builds and how `ProMainSubMenu` reads input.
        /// </summary>
        private static SubForm CreateMainSubMenu(int type)
        {
            SubForm form = new SubForm(30);
            form.mode_ = type;
            return form;
        }

        /// <summary>
        /// Fills `ary1_` with rows taken from `SUB_MENU`. Row order here is the on-screen order,
        /// and `select_` indexes into it. Any mode other than 0, 2 or 3 leaves the list empty.
        /// </summary>
        private void InitMainSubMenu()
        {
            ary1_ = new Vector();
            // Mode 0 is the general menu. Some rows depend on `ISForShenHe`, on the language, on
            // the player having a current ship, on monsters being enabled and on the
            // channel-logout flag. The row at index 9 is always added last.
            if (mode_ == 0)
            {
                if (!GameDefines.ISForShenHe)
                {
                    ary1_.Add(SUB_MENU[0x1b]);
                    ary1_.Add(SUB_MENU[0x20]);
                    ary1_.Add(SUB_MENU[0x1f]);
                    ary1_.AddElement(SUB_MENU[0x18]);
                    if (Language.Japanese())
                    {
                        ary1_.Add(SUB_MENU[30]);
                    }
                    ary1_.AddElement(SUB_MENU[1]);
                }
                // The four ship-related rows appear only while `player_.currentShip_` is non-null.
                if (apdat_.player_.currentShip_ != null)
                {
                    ary1_.AddElement(SUB_MENU[2]);
                    ary1_.AddElement(SUB_MENU[7]);
                    ary1_.AddElement(SUB_MENU[4]);
                    ary1_.AddElement(SUB_MENU[0x16]);
                }
                if (apdat_.player_.IsMonsterEnable())
                {
                    ary1_.AddElement(SUB_MENU[0x19]);
                }
                ary1_.AddElement(SUB_MENU[0x15]);
                ary1_.AddElement(SUB_MENU[5]);
                if (!GameDefines.ISForShenHe)
                {
                    ary1_.AddElement(SUB_MENU[0x1a]);
                    ary1_.AddElement(SUB_MENU[0x1c]);
                }
                if (GameDefines.IS_SHOW_CHANNEL_LOGOUT)
                {
                    ary1_.Add(SUB_MENU[0x21]);
                }
                ary1_.AddElement(SUB_MENU[9]);
            }
            else if (mode_ == 2)
            {
                MonkeyGameLog.SendPlayerPlayData("openfriend");
                ary1_.AddElement(SUB_MENU[11]);
                ary1_.AddElement(SUB_MENU[12]);
                ary1_.AddElement(SUB_MENU[13]);
                if (apdat_.player_.currentShip_ != null)
                {
                    ary1_.AddElement(SUB_MENU[0x17]);
                }
                ary1_.AddElement(SUB_MENU[14]);
                ary1_.AddElement(SUB_MENU[15]);
                // Any previously loaded event resources are disposed before the replacement is
                // created, so reopening this menu does not keep the old resource set alive.
                if (resEvent_ != null)
                {
                    resEvent_.Dispose();
                }
                // Builds the image info file name from the number 2, formatted to width 2 with '0'
                // as the fill character, then loads it from stored record (1, 0x18).
                string tailStr = StringUtil.FormatString("" + 2, 2, '0');
                resEvent_ = new bririlin.unity.ui.ResourceManager("img" + tailStr + ".inf", "seb.inf", null, null, null, null, null);
                resEvent_.Load(bririlin.unity.io.RecordStore.ReadRecord(1, 0x18), 3);
            }
            else if (mode_ == 3)
            {
                ary1_.AddElement(SUB_MENU[0x10]);
                ary1_.AddElement(SUB_MENU[20]);
                if (!GameDefines.ISForShenHe)
                {
                    ary1_.AddElement(SUB_MENU[0x13]);
                }
                ary1_.AddElement(SUB_MENU[0x11]);
                ary1_.AddElement(SUB_MENU[0x12]);
            }
        }

        /// <summary>
        /// Per-frame input for the sub-menu. `dialog_` is cleared first, so a non-null `dialog_`
        /// after this call always means a form created on this frame. It returns false only when
        /// the `-5` action runs or when mode 1's map view is dismissed; every other path returns
        /// true.
        /// </summary>
        private bool ProMainSubMenu()
        {
            dialog_ = null;
            if ((mode_ == 0) || (mode_ == 2))
            {
                // Modes 0 and 2 use the base class's slide scrolling over the row count, with 5
                // and 4 rows respectively, instead of the wraparound keys used by the other modes.
                base.SlipScrollControl(ary1_.Size(), mode_ == 0 ? 5 : 4, 29);
                // In mode 2, key 2 toggles the saved flag at `save_.ints[0x17]` between 0 and 1,
                // but only when cheer battle is enabled.
                if (((mode_ == 2) && apdat_.player_.CheerBattleEnable()) && canvas_.CheckKeyPulse(2))
                {
                    // During an ongoing quest battle the toggle is refused and an explanatory
                    // dialog is pushed instead. Its push result becomes the return value.
                    if ((apdat_.player_.searchCourse_ != null) && (apdat_.player_.searchCourse_.battle_ != null))
                    {
                        return parent_.Push(MakeDialog(Language.TranslateText("クエスト戦闘時は<br>変更できません", true)));
                    }
                    apdat_.save_.ints[0x17] = (apdat_.save_.ints[0x17] != 0) ? 0 : 1;
                }
            }
            else
            {
                // Mode 1 is a three-step map view run through `processStep_`. Step 0 switches the
                // game form to state 3. Step 1 waits until `ProcessMapChange` reports completion.
                // Step 2 waits for one of three keys, then sets `mapSelectOneFrameSkip_` and
                // returns false to signal exit.
                if (mode_ == 1)
                {
                    if (processStep_ == 0)
                    {
                        apdat_.frmGame_.ChangeState(3);
                        processStep_ = 1;
                    }
                    else if (processStep_ == 1)
                    {
                        if (apdat_.frmGame_.ProcessMapChange(false, false))
                        {
                            processStep_ = 2;
                        }
                    }
                    else if (processStep_ == 2)
                    {
                        if ((canvas_.CheckKeyPulse(0x20000) || canvas_.CheckKeyPulse(0x80000)) || canvas_.CheckKeyPulse(0x100000))
                        {
                            apdat_.frmGame_.mapSelectOneFrameSkip_ = true;
                            return false;
                        }
                    }
                    return true;
                }
                // Up and down wrap around the list. With 6 rows, up from 0 gives (0-1+6)%6 = 5,
                // and down from 5 gives (5+1+6)%6 = 0.
                if (canvas_.CheckKeyRepeat(0x20000))
                {
                    select_ = ((select_ - 1) + ary1_.Size()) % ary1_.Size();
                }
                if (canvas_.CheckKeyRepeat(0x80000))
                {
                    select_ = ((select_ + 1) + ary1_.Size()) % ary1_.Size();
                }
            }
            // The confirm key acts on the highlighted row. Each row is an `object[]` of label,
            // action code and an `int[]` of arguments, and the action code decides what is opened.
            if (canvas_.CheckKeyPulse(0x100000))
            {
                object[] objArray = (object[]) ary1_.ElementAt(select_);
                string str = (string) objArray[0];
                int val = ((java.lang.JInteger) objArray[1]).IntValue();
                int[] numArray = (int[]) objArray[2];
                // Action -1 is an entry that does nothing.
                if (val != -1)
                {
                    // Action -2 either hands quitting to the SDK, when `B_NeedCallSDKQuit` is set,
                    // or asks for confirmation through a dialog tagged `dialogId_` 1 with the
                    // second button preselected.
                    if (val == -2)
                    {
                        if (GameDefines.B_NeedCallSDKQuit)
                        {
                            TalkingDataGA.DoSDKCallQuit();
                        }
                        else
                        {
                            dialog_ = MakeDialog(Language.TranslateText("ゲームを終了します", true), BUTTONSTR_HAI_IIE, 1);
                            dialog_.dialogId_ = 1;
                        }
                    }
                    else if (val == -3)
                    {
                        dialog_ = MakeDialog(Language.TranslateText("タイトルに戻ります", true), BUTTONSTR_HAI_IIE, 1);
                        dialog_.dialogId_ = 2;
                    }
                    else
                    {
                        // Actions -4 and -11 open the billing form with arguments 5 and 8
                        // respectively. In both cases the billing form is wrapped by
                        // `CreateCheckVersion`.
                        if (val == -4)
                        {
                            dialog_ = CreateCheckVersion(new system.form.BillingForm(5));
                            return true;
                        }
                        // Action -5 changes the game form to state 7 and returns false. This is
                        // the only row action that returns false.
                        if (val == -5)
                        {
                            apdat_.frmGame_.ChangeState(7);
                            return false;
                        }
                        if (val == -6)
                        {
                            dialog_ = CreateShowPrizeTermList();
                            return true;
                        }
                        // Action -7 wraps whichever form the friend-data singleton currently
                        // reports.
                        if (val == -7)
                        {
                            dialog_ = CreateCheckVersion(system.friend.ui.FriendData.GetInstance().GetCurrentForm());
                            return true;
                        }
                        if (val == -8)
                        {
                            dialog_ = CreateChatView();
                            return true;
                        }
                        if (val == -9)
                        {
                            string uri = "https://community.example/game/group/0000";
                            Canvas.OpenBrowser(uri);
                            return true;
                        }
                        // The video-ad row first checks a plugin restriction. If it applies, an
                        // explanatory dialog is shown instead of the ad form.
                        if (val == m_click_SeeMoveAd)
                        {
                            UnityEngine.Debug.LogError("视频----------001-----------------09-21---------------------");
                            if (bririlin.unity.native.BririlinPlugin.IsTapjoyRestriction())
                            {
                                dialog_ = MakeDialog(system.BririlinText.LT("Tapjoyの機能をご利用する際には\n追跡型広告制限を解除し、アプリを再起動してください。\n設定アプリ > プライバシー > 広告 > 追跡型広告制限"));
                                return true;
                            }
                            dialog_ = CreateTapjoy();
                            return true;
                        }
                        // Action -18 opens a text-entry panel only while
                        // `MonkeyGameLog.DuihuanmaGet` is 0. While that value is non-zero, the row
                        // does nothing.
                        if (val == -18)
                        {
                            if (MonkeyGameLog.DuihuanmaGet == 0)
                            {
                                panel.MainPanel panel = new panel.MainPanel("输入兑换码", string.Empty, 0x10);
                                panel.Show(canvas_, duihuanma =>
                                {
                                    if (duihuanma != null)
                                    {
                                        // Backspace characters are stripped from the entered text.
                                        // Only non-empty input marks `DuihuanmaGet` as -1 and
                                        // sends the code; null or empty input sends nothing and
                                        // leaves the value unchanged.
                                        duihuanma = duihuanma.Replace("\u0008", string.Empty);
                                        if (duihuanma.Length > 0)
                                        {
                                            MonkeyGameLog.DuihuanmaGet = -1;
                                            NetSender.Instance.SendDuihuanma(duihuanma);
                                        }
                                    }
                                    return;
                                });
                            }
                            return true;
                        }
                        // Action -19 performs the channel logout only while
                        // `IS_SHOW_CHANNEL_LOGOUT` is on, the same flag that adds this row in mode
                        // 0.
                        if (val == -19)
                        {
                            if (GameDefines.IS_SHOW_CHANNEL_LOGOUT)
                            {
                                TalkingDataGA.DoChannelLogout(string.Empty);
                            }
                        }
                        else if (val == -11)
                        {
                            dialog_ = CreateCheckVersion(new system.form.BillingForm(8));
                        }
                        else if (val == 20)
                        {
                            if ((apdat_.player_.currentShip_ != null) && (apdat_.player_.currentShip_.state_ != 3))
                            {
                                dialog_ = CreateCityInfo(apdat_.player_.currentShip_.GetCity());
                            }
                            else
                            {
                                dialog_ = CreateCityInfo(null);
                            }
                        }
                        else if (val == 0x10)
                        {
                            java.util.Vector ary = new java.util.Vector();
                            for (int index2 = 0; index2 < apdat_.humans_[0].Size(); index2++)
                            {
                                game.Human human = (game.Human) apdat_.humans_[0].ElementAt(index2);
                                if (human.crew_ is game.Character)
                                {
                                    ary.Add(human);
                                }
                            }
                            dialog_ = CreateFriendParamDetail(1, ary, 0);
                        }

                        else if (val == 0x1d)
                        {
                            MonkeyGameLog.SendPlayerPlayData("itemlist");
                            dialog_ = CreateItemList(numArray[0]);
                        }
                        else if (val == 15)
                        {
                            if (numArray[0] == 0)
                            {
                                MonkeyGameLog.SendPlayerPlayData("friendlist");
                                dialog_ = CreateFriendList();
                            }
                            else if (numArray[0] == 2)
                            {
                                MonkeyGameLog.SendPlayerPlayData("goodbye");
                                dialog_ = CreateFriendGoodBye();
                            }
                        }
                        else
                        {
                            // Any other action code is treated as a `SubForm` type and opened
                            // directly. The campaign type is wrapped by `CreateCheckVersion`
                            // before it is stored.
                            SubForm form = new SubForm(val);
                            if (val == TYPE_CAMPAIGN)
                            {
                                form = CreateCheckVersion(form);
                            }
                            dialog_ = form;
                        }
                    }
                }
            }
            return true;
        }
    }
}
