/*
 * Prepares a SubForm when it opens and runs its per-frame update. Init runs the base setup, resets
 * the jingle_ and frame_ counters and sets newDelete_ to 1 on every Human in the first entry of
 * the shared humans_ data. It then picks one type-specific initializer by type_ and ends with
 * SetSoftlabel. Type 9 and values with no branch get only the shared reset and soft labels. Update
 * runs the base update and returns whatever the overload Update(true) returns.
 */
using ext.util;
using game;
using java.lang;
using bririlin.unity.util;
using UnityEngine;

namespace form
{
  public partial class SubForm : MyFormBase, JRunnable
  {
    /// <summary>
    /// Dispatches on type_, so type_ (and eventType_ for type 3) must already hold the wanted
    /// values before Init is called. Init returns true in every case, whether or not a branch
    /// matched.
    /// </summary>
    public override bool Init()
    {
      // The base result is discarded, so a false from MyFormBase.Init does not stop the
      // type-specific setup or change this method's return value.
      base.Init();
      // Both counters are reset on every Init, before any initializer runs. Type-specific setup
      // therefore always starts with jingle_ at -1 and frame_ at 0, whatever an earlier use of
      // this form left behind.
      this.jingle_ = -1;
      this.frame_ = 0;
      // This guards the humans_[0] access below. The array is cast to object[] to match
      // CheckLength's parameter. If the check fails, the newDelete_ flags are left as they are and
      // initialization goes on normally.
      if (Lib.CheckLength((object[]) MyFormBase.apdat_.humans_, 0))
      {
        // The loop walks the first collection with Size and ElementAt and casts each element to
        // Human. Every element, not just some, gets newDelete_ set to 1. An empty collection makes
        // the loop a no-op.
        for (int index = 0; index < MyFormBase.apdat_.humans_[0].Size(); ++index)
          ((Human) MyFormBase.apdat_.humans_[0].ElementAt(index)).newDelete_ = 1;
      }
      // This is a first-match chain over type_. Each tested value appears in only one branch, so
      // exactly one initializer runs for a listed type and none for an unlisted one. The order of
      // the tests does not affect the result.
      if (this.type_ == 2)
      {
        this.InitMainMenu();
      }
      else if (this.type_ == 4)
      {
        this.InitConfig();
      }
      else if (this.type_ == 6)
      {
        // Type 6 reuses the generic dialog setup. The first text is the translation of the fixed
        // key string, and the second text is empty.
        this.InitDialog(Language.TranslateText("ゲームセーブ中", true), string.Empty);
      }
      else if (this.type_ == 7 || this.type_ == 36)
      {
        // Types 7 and 36 share the same news initializer. Any difference between them has to come
        // from code that reads type_ later.
        this.InitNews();
      }
      else
      {
        // Type 9 is excluded here, so it skips every initializer below but still reaches
        // SetSoftlabel.
        if (this.type_ != 9)
        {
          if (this.type_ == 3)
          {
            // Type 3 has no dedicated initializer. It sets up the event chosen by eventType_, so
            // that field's value at this moment decides what is shown.
            this.SetEvent(this.eventType_);
          }
          else if (this.type_ == 12)
          {
            // Type 12 builds its menu inline. It calls AddMenu for ids 0, 1 and 2 in that order,
            // each with a second argument of 1, and does not call a separate Init method.
            this.AddMenu(0, 1);
            this.AddMenu(1, 1);
            this.AddMenu(2, 1);
          }
          else if (this.type_ == 14)
          {
            this.InitBuild();
          }
          else if (this.type_ == 13)
          {
            this.InitNewGame();
          }
          else if (this.type_ == 15)
          {
            this.InitFriendList();
          }
          else if (this.type_ == 16)
          {
            this.InitFriendParamDetail();
          }
          else if (this.type_ == 17)
          {
            this.InitEditForce();
          }
          else if (this.type_ == 18)
          {
            // Type 18 follows the same inline pattern as type 12 but with menu ids 3, 4 and 5.
            this.AddMenu(3, 1);
            this.AddMenu(4, 1);
            this.AddMenu(5, 1);
          }
          else if (this.type_ == 19)
          {
            this.InitEditForceMenu();
          }
          else if (this.type_ == 20)
          {
            this.InitCityInfo();
          }
          else if (this.type_ == 21)
          {
            this.InitWharfDestSelect();
          }
          else if (this.type_ == 22)
          {
            this.InitGetServerTime();
          }
          else if (this.type_ == 23)
          {
            this.InitDepartureEvent();
          }
          else if (this.type_ == 24)
          {
            this.InitBarSelectNewCrew();
          }
          else if (this.type_ == 25)
          {
            this.InitHideAreaOpen();
          }
          else if (this.type_ == 26)
          {
            this.InitShipGetEvent();
          }
          else if (this.type_ == 27)
          {
            this.InitLandSearchArea();
          }
          else if (this.type_ == 28)
          {
            this.InitSail();
          }
          else if (this.type_ == 29)
          {
            this.InitItemList();
          }
          else if (this.type_ == 30)
          {
            this.InitMainSubMenu();
          }
          else if (this.type_ == 31)
          {
            this.InitRoyalFamily();
          }
          else if (this.type_ == 32)
          {
            this.InitTreasurePrize();
          }
          else if (this.type_ == 33)
          {
            this.InitTreasureList();
          }
          else if (this.type_ == 34)
          {
            this.InitPrizeTermList();
          }
          else if (this.type_ == 35)
          {
            this.InitTreasureLvUpDialog();
          }
          else if (this.type_ == 37)
          {
            this.InitLoginBonus();
          }
          else if (this.type_ == 38)
          {
            this.InitPrizonCrewList();
          }
          else if (this.type_ == 39)
          {
            this.InitDecideNewFriend();
          }
          else if (this.type_ == 40)
          {
            this.InitBuildInfo();
          }
          else if (this.type_ == 41)
          {
            this.InitQuestClear();
          }
          else if (this.type_ == 42)
          {
            this.InitLose();
          }
          else if (this.type_ == 43)
          {
            this.InitAddShipSize();
          }
          else if (this.type_ == 44)
          {
            this.InitVisitCityEvent();
          }
          else if (this.type_ == 45)
          {
            this.InitMedalShop();
          }
          else if (this.type_ == 46)
          {
            this.InitBuildWharfBlock();
          }
          else if (this.type_ == 47)
          {
            this.InitWharfShopSelect();
          }
          else if (this.type_ == 48)
          {
            this.InitWharfBuildEnd();
          }
          else if (this.type_ == 49)
          {
            this.InitWharfBlockLvLimit();
          }
          else if (this.type_ == 50)
          {
            this.InitWharfShopBar();
          }
          else if (this.type_ == 51)
          {
            this.InitWharfQuest();
          }
          else if (this.type_ == 52)
          {
            this.InitWharfShopItem();
          }
          else if (this.type_ == 53)
          {
            this.InitWharfSmith();
          }
          else if (this.type_ == 54)
          {
            this.InitOpenQuest();
          }
          else if (this.type_ == 55)
          {
            this.InitOpenLandMap();
          }
          else if (this.type_ == 56)
          {
            this.InitGetEvent();
          }
          else if (this.type_ == 57)
          {
            this.InitStartGame();
          }
          else if (this.type_ == 58)
          {
            this.InitCitySizeUp();
          }
          else if (this.type_ == 59)
          {
            this.InitRankUp();
          }
          else if (this.type_ == 60)
          {
            this.InitOpenLandArea();
          }
          else if (this.type_ == 61)
          {
            this.InitGoodBye();
          }
          else if (this.type_ == 62)
          {
            this.InitSetSkill();
          }
          else if (this.type_ == 63)
          {
            this.InitJobChange();
          }
          else if (this.type_ == 64)
          {
            this.InitUseDrugItem();
          }
          else if (this.type_ == 65)
          {
            this.InitDebug();
          }
          else if (this.type_ == 66)
          {
            this.InitLowCostDialog();
          }
          else if (this.type_ == 67)
          {
            this.InitInfo();
          }
          else if (this.type_ == 68)
          {
            this.InitMoveCamera();
          }
          else if (this.type_ == 69)
          {
            this.InitSugoroku();
          }
          else if (this.type_ == 70)
          {
            this.InitSugorokuItem();
          }
          else if (this.type_ == 71)
          {
            this.InitWharfShopEgg();
          }
          else if (this.type_ == 72)
          {
            this.InitEggList();
          }
          else if (this.type_ == 73)
          {
            this.InitLogPage();
          }
          else if (this.type_ == 74)
          {
            this.InitEggInItem();
          }
          else if (this.type_ == 76)
          {
            this.InitEggHatchingEvent();
          }
          else if (this.type_ == 78)
          {
            // Type 133 is tested here, between 78 and 79. This works because the tested values are
            // distinct, so moving a branch does not change which one matches.
            this.InitInstallBonus();
          }
          else if (this.type_ == 133)
          {
            this.InitMail();
          }
          else if (this.type_ == 79)
          {
            this.InitTeamGetExp();
          }
          else if (this.type_ == 80)
          {
            this.InitJobMaster();
          }
          else if (this.type_ == 81)
          {
            this.InitPirateShip();
          }
          else if (this.type_ == 82)
          {
            this.InitSurveyClear();
          }
          else if (this.type_ == 83)
          {
            this.InitWharfSmith2();
          }
          else if (this.type_ == 84)
          {
            this.InitSofukoShop();
          }
          else if (this.type_ == 85)
          {
            this.InitSelectCannon();
          }
          else if (this.type_ == 86)
          {
            this.InitAllSignal();
          }
          else if (this.type_ == 87)
          {
            this.InitNetBattleData();
          }
          else if (this.type_ == 88)
          {
            this.InitNetBattleEntrance();
          }
          else if (this.type_ == 89)
          {
            this.InitNetBattleStart();
          }
          else if (this.type_ == 90)
          {
            this.InitEditQuestForce();
          }
          else if (this.type_ == 91)
          {
            this.InitNetBattle();
          }
          else if (this.type_ == 92)
          {
            this.InitNetBattleResult();
          }
          else if (this.type_ == 93)
          {
            this.InitMedalBank();
          }
          else if (this.type_ == 94)
          {
            this.InitNetRankUp();
          }
          else if (this.type_ == 95)
          {
            this.InitAutoSave();
          }
          else if (this.type_ == 96)
          {
            this.InitPictureBook();
          }
          else if (this.type_ == 97)
          {
            this.InitPictureBookDetail();
          }
          else if (this.type_ == 98)
          {
            this.InitSugorokuStageSelect();
          }
          else if (this.type_ == 99)
          {
            this.InitWeb();
          }
          else if (this.type_ == 100)
          {
            this.InitMedalHistory();
          }
          else if (this.type_ == 101)
          {
            this.InitCampaign();
          }
          else if (this.type_ == 102)
          {
            this.InitCampaignFriend();
          }
          else if (this.type_ == 103)
          {
            this.InitEggInItemList();
          }
          else if (this.type_ == 104)
          {
            this.InitNetBattleBonus();
          }
          else if (this.type_ == 105)
          {
            this.InitNetBattleGetCrew();
          }
          else if (this.type_ == 106)
          {
            this.InitCheckVersion();
          }
          else if (this.type_ == 107)
          {
            this.InitCameraMoveToEvent();
          }
          else if (this.type_ == 108)
          {
            this.InitNetBattleRank();
          }
          else if (this.type_ == 109)
          {
            this.InitFreeEditForce();
          }
          else if (this.type_ == 110)
          {
            this.InitNetBattleItemList();
          }
          else if (this.type_ == 111)
          {
            this.InitFinalEvo();
          }
          else if (this.type_ == 112)
          {
            this.InitFinalEvoExe();
          }
          else if (this.type_ == 113)
          {
            this.InitFinalEvoList();
          }
          else if (this.type_ == 114)
          {
            this.InitLottery();
          }
          else if (this.type_ == 115)
          {
            this.InitGetOldCrew();
          }
          else if (this.type_ == 116)
          {
            this.InitQuestBattle();
          }
          else if (this.type_ == 117)
          {
            this.InitQuestBattleList();
          }
          else if (this.type_ == 118)
          {
            this.InitCheerCmdLvUp();
          }
          else if (this.type_ == 119)
          {
            this.InitCheerCmdChange();
          }
          else if (this.type_ == 120)
          {
            this.InitBattleOption();
          }
          else if (this.type_ == 121)
          {
            this.InitUpdateInfo();
          }
          else if (this.type_ == 122)
          {
            this.InitMonsterLottery();
          }
          else if (this.type_ == 123)
          {
            this.InitMedalHistory2();
          }
          else if (this.type_ == 124)
          {
            this.InitRestore();
          }
          else if (this.type_ == 125)
          {
            // The new-game set-up for this type is InitNewGameThread, not the InitNewGame used by
            // type 13.
            this.InitNewGameThread();
          }
          else if (this.type_ == 126)
          {
            this.InitGetTapJoy();
          }
          else if (this.type_ == 127)
          {
            this.InitMigration();
          }
          else if (this.type_ == 128)
          {
            this.InitMovieStamina();
          }
          else if (this.type_ == 129)
          {
            this.InitDebugCampaignLog();
          }
          else if (this.type_ == 130)
          {
            this.InitMigrationState();
          }
          else if (this.type_ == 131)
          {
            this.InitBanOff();
          }
          else if (this.type_ == 132)
          {
            // This is the last branch. Types 0, 1, 5, 8, 10, 11, 75, 77 and anything above 133
            // match nothing and fall through with only the shared reset applied.
            this.InitAgreeToHighScore();
          }
        }
      }
      // SetSoftlabel runs after whichever initializer ran, and also when none did. Every type,
      // including 9 and unmatched ones, ends Init with it called once.
      this.SetSoftlabel();
      // The return value does not report whether type_ matched a branch. A caller cannot use it to
      // detect an unknown type.
      return true;
    }

    /// <summary>
    /// Per-frame entry point. The base update runs first, and the result comes only from the
    /// overload below.
    /// </summary>
    public override bool Update()
    {
      // The base result is discarded, just as base.Init is in Init.
      base.Update();
      // This hands off to the overload with true. Whatever that overload returns is what the
      // caller of this parameterless Update receives.
      return this.Update(true);
    }
  }
}
