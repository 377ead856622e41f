/*
 * Runs the wharf egg shop screen as a step machine driven by `processStep_`, called once per
 * frame. Each call reads key and soft-label input, consumes any result left in `dialog_` by a
 * pushed dialog, and moves between steps. The steps are a top menu (0), a farm slot view (1), egg
 * and monster command menus (2–8) and a slot-swap mode (9). `select_`, `focus_`, `value1_` and
 * `value2_` carry the chosen slot and cursors from one frame to the next. `GetEggList` gathers the
 * eggs in the ship's warehouses for the placement and sale dialogs.
 */
using game;
using System;
using bririlin.unity.secure;
using java.util;

namespace form {
    /// <summary>
    /// ¥µ¥Ö¥Õ¥©¡¼¥à¥¯¥é¥¹
    /// </summary>
    public partial class SubForm:MyFormBase , java.lang.JRunnable {
	public const int TYPE_EGG_LIST = 72;
	public const int TYPE_MONSTER_LOTTERY = 122;


	public int focus_;
	const int WHARF_SHOP_EGG_PRO_SALE_DIALOG = 4;
	const int WHARF_SHOP_EGG_PRO_MONSTER_COMMAND = 5;
	const int WHARF_SHOP_EGG_PRO_GOOD_BYE_COMMAND = 7;

	/// <summary>
	/// Returns true while the form stays active; some branches return the result of `Push` or `Pop`
	/// instead. The soft label is chosen from the step as it stands at the start of the frame.
	/// </summary>
	bool ProWharfShopEgg() {
	    formMan_.DrawAllForms();
	    if(processStep_==1){
		SetSoftLabel(44,3);
	    }else{
		SetSoftLabel(0, 3); // cancel
	    }
	    // -1 is the first frame. It defaults to the slot view, or switches to the top menu when
	    // `IsEggShopFinalEvo` holds. If event 186 reports true there, event 139 is skipped.
	    if(processStep_==-1){
		processStep_=1;

		if(IsEggShopFinalEvo()){
		    processStep_=0;
		    if(apdat_.eventList_[186].ExeEvent()) return true;
		}

		apdat_.eventList_[139].ExeEvent();

		return true;
	    }else if(processStep_ == 0) {
		// Reads the result of a dialog pushed on an earlier frame, then clears `dialog_` so it is
		// handled only once. A lottery result of 0 closes this form.
		if(dialog_!=null){
		    int result = dialog_.result_;
		    int type = dialog_.type_;
		    dialog_ = null;
		    if(type == TYPE_MONSTER_LOTTERY && result == 0) {
			return Pop();
		    }
		}

		if(canvas_.CheckKeyRepeat(Def.KY_UP)){
		    // Adding the length keeps the index non-negative before the modulo, so the cursor
		    // wraps; with 4 modes, up from 0 gives (0-1+4)%4 = 3.
		    mode_ = (mode_ - 1 + EGG_SHOP_MODE.Length) % EGG_SHOP_MODE.Length;
		}

		if(canvas_.CheckKeyRepeat(Def.KY_DOWN)){
		    mode_ = (mode_ + 1 + EGG_SHOP_MODE.Length) % EGG_SHOP_MODE.Length;
		}

		if(canvas_.CheckKeyPulse(Def.KY_ACTION)) {
		    select_ = 0;
		    scrollValue_ = 0;
		    ForceUpdateSlipScroll();
		    // 農場拡張
		    if(mode_ == 0) {
			processStep_ = 1;
			return true;
		    }else if (mode_ == 1) {
			// Step 9 starts with no slot picked, which -1 marks.
			value2_ = -1;
			processStep_ = 9;
			return true;
		    }else if (mode_ == 2) {
			// Command Form of Monster that reached to final conditions only should be displayed
			java.util.Vector<object[]> monsterInFarmList = new java.util.Vector<object[]>();
			for(int i = 0; i < apdat_.player_.farmMonsters_.Size(); i++) {
			    object[] monsterInFarm = apdat_.player_.farmMonsters_.ElementAt(i);

			    // The first int of an entry's header is its kind; a null entry counts as -1. Only
			    // kind 1 entries, the ones cast to `Monster`, are offered for final evolution.
			    int evoStep = ((monsterInFarm != null) ? ((int[])monsterInFarm[0])[0] : -1);
			    if(evoStep == 1)
			    {
				game.Monster monster = ((game.Monster)monsterInFarm[1]);
				if(monster.IsFinalEvoEnable())
				{
				    monsterInFarmList.Add(monsterInFarm);
				}
			    }
			}
			// With no eligible monster, a message dialog is shown instead of an empty command
			// form.
			if(monsterInFarmList.Size() <= 0)
			{
			    return Push(MakeDialog(bririlin.unity.util.Language.TranslateText("合成覚醒できるﾓﾝｽﾀｰがいません",true)));
			}
			else
			{
			    return Push(CreateFinalEvo(monsterInFarmList));
			}
			// Monster 培養
		    }else if (mode_ == 3) {
			return Push(new SubForm(TYPE_MONSTER_LOTTERY));
		    }
		}else  if(apdat_.IsPushSoftLabel(3)) {
		    apdat_.eventList_[142].ExeEvent();

		    return Pop();
		}
	    }else	    if(processStep_ == 1) {// 農場拡張/モンスター配置
		// Type 1 is the yes/no expansion dialog pushed below, and result 0 is its first button.
		// Type `TYPE_EGG_LIST` returns the chosen egg or monster in `object_`.
		if(dialog_!=null){
		    int type = dialog_.type_;
		    int result = dialog_.result_;
		    object obj = dialog_.object_;
		    dialog_ = null;
		    if(type == 1){
			if(result == 0){
			    // The size is read before `AddFarmSizeMax` so that the follow-up form gets both
			    // the old and the new maximum.
			    int maxFarmSize= apdat_.player_.GetFarmMax();

			    apdat_.player_.AddFarmSizeMax();
			    apdat_.player_.AddMoney(game.Player.MN_VALUABLE,-game.Player.PRICE_FARM_SIZE_UP);
			    return Push(CreateFarmSizeUp(maxFarmSize, apdat_.player_.GetFarmMax()));
			}
		    }else if(type == TYPE_EGG_LIST){
			// Places the chosen object in the slot under the cursor (`select_`), then logs it with
			// figures taken after the placement.
			apdat_.player_.AddFarmMonster(obj,select_);
			if (obj is game.Egg)
			{
			    Assets.MonkeyScript.MonkeyGameLog.SendPlayerPetData("egg", ((game.Egg)obj).GetImgIndex() + "", "1", "SHOP_EGG", 0, 0,
				apdat_.player_.GetBattleMonsterNum(), apdat_.player_.GetFarmMonsterAllNum(), apdat_.player_.GetFarmMonsterLev(), apdat_.player_.farmMonsters_.Size());
			}
			else if (obj is game.Monster)
			{
			    Assets.MonkeyScript.MonkeyGameLog.SendPlayerPetData(((game.Monster)obj).type_ + "", ((game.Monster)obj).modelID_ + "", "1", "SHOP_EGG",
				apdat_.player_.GetFarmMonsterNum2(((game.Monster)obj).modelID_), apdat_.player_.GetFarmMonsterTypeLev(((game.Monster)obj).modelID_),
				apdat_.player_.GetBattleMonsterNum(), apdat_.player_.GetFarmMonsterAllNum(), apdat_.player_.GetFarmMonsterLev(), apdat_.player_.farmMonsters_.Size());
			}
			apdat_.eventList_[140].ExeEvent();
		    }
		}
		SetSoftLabel(44,3);
		// Moves `select_` across the `GetFarmMax()` slots; what the three constant arguments mean
		// is not visible here.
		SlipHorizontallScrollControl(apdat_.player_.GetFarmMax(),10,42,2);
		// Left asks to expand the farm unless it is already at its maximum. Without enough money
		// for `PRICE_FARM_SIZE_UP`, no dialog is shown.
		if(canvas_.CheckKeyPulse(Def.KY_LEFT)&& apdat_.player_.IsFarmSizeMax()==false){	
		    if(apdat_.player_.GetMoney() < game.Player.PRICE_FARM_SIZE_UP)
		    {
			apdat_.eventList_[TYPE_CAMERA_MOVE_TO_EVENT].ExeEvent();
			return true;
		    }
		    else
		    {
			dialog_ = MakeDialog(bririlin.unity.util.Language.TranslateText("牧場を拡張しますか",true), BUTTONSTR_HAI_IIE);
			return Push(dialog_);
		    }
		}else if(canvas_.CheckKeyPulse(Def.KY_ACTION)){
		    object[] monster =apdat_.player_.GetFarmMonster(select_);
		    // An empty slot (-1) opens the egg chooser. An egg (0) opens its menu only while
		    // `hatchingStart_` is 1. A monster (1) opens step 5 without a human or step 8 with
		    // one.
		    int type = (monster != null) ? ((int[])monster[0])[0] : -1;
		    // Resets the command-menu cursor so every menu opens on its first entry.
		    focus_ = 0;
		    if(type == -1){
			Vector<object[]> list = GetEggList();
			if(0 < ((Vector)list).Size())
			{
			    dialog_ = CreateEggListModeSelect(list);
			    return Push(dialog_);
			}
			else
			{
			    return Push(MakeDialog(bririlin.unity.util.Language.TranslateText("船内倉庫に<br>たまごがありません",true)));
			}

		    }else if(type==0){// egg
			if(((game.Egg)monster[1]).hatchingStart_==1){
			    processStep_ = 2;
			}
			return true;
		    }else if(type==1){// monster
			game.Monster m = (game.Monster) monster[1];
			if(m.human_ == null)		
			{
			    processStep_ = 5;
			}
			else
			{
			    processStep_=8;
			}
			return true;
		    }
		}else if(apdat_.IsPushSoftLabel(3)){
		    // Cancel goes back to the top menu when it exists; otherwise it leaves the shop the
		    // same way step 0 does.
		    if(IsEggShopFinalEvo())
		    {
			processStep_ = 0;
		    }
		    else
		    {
			apdat_.eventList_[142].ExeEvent();
			return Pop();
		    }
		}else if(apdat_.IsPushSoftLabel(TYPE_VISIT_CITY_EVENT)){
		    Vector<object[]> list = GetEggList();
		    if(0 < ((Vector)list).Size())
		    {
			return Push(CreateEggListModeSale(list));
		    }
		    else
		    {
			return Push(MakeDialog(bririlin.unity.util.Language.TranslateText("船内倉庫に<br>たまごがありません",true)));
		    }
		}		
	    }else if(processStep_ == 2){// アイテム処理
		if(canvas_.CheckKeyRepeat(Def.KY_UP)){
		    // Three-entry menu wrapping like the mode cursor. Entry 2 has no action, so confirming
		    // it leaves the step unchanged.
		    focus_ = (focus_ - 1 + 3) % 3;
		}
		if(canvas_.CheckKeyRepeat(Def.KY_DOWN)){
		    focus_ = (focus_ + 1 + 3) % 3;
		}
		if(canvas_.CheckKeyPulse(Def.KY_ACTION)){
		    // Starts the step 3/4 confirmation on its first choice.
		    value1_ = 0;
		    if(focus_==0){// アイテム使用
			// The step is set back to 1 before the push, so the slot view resumes when the item
			// dialog closes.
			processStep_ = 1;		
			object[] monster =apdat_.player_.GetFarmMonster(select_);
			return Push(CreateInEggUseItem((game.Egg) monster[1]));
		    }
		    else if(focus_ == 1)// 出庫
		    {
			processStep_ = 4;
		    }
		}else if(apdat_.IsPushSoftLabel(3)){
		    processStep_ = 1;	    
		}				
	    }else if(processStep_ == 3 || processStep_ == 4){
		if(canvas_.CheckKeyRepeat(Def.KY_UP) || canvas_.CheckKeyRepeat(Def.KY_DOWN)){
		    // Both keys toggle between 0 and 1, since (v+1+2)%2 flips v.
		    value1_=(((int)value1_+1)+2)%2;
		}		
		if(canvas_.CheckKeyPulse(Def.KY_ACTION)) {
		    // 0 carries out the action and returns to the slot view. 1 goes back to the egg menu.
		    if(value1_==0){// 決定
			if(processStep_ == 3)
			{
			    object[] monster =apdat_.player_.GetFarmMonster(select_);			
			    ((game.Egg)monster[1]).hatchingStart_=0;		    
			    ((game.Egg)monster[1]).DecideMonster();
			}
			else if(processStep_ == 4)
			{
			    object[] monster =apdat_.player_.GetFarmMonster(select_);			
			    // Credits the egg's price before removing it from the farm. The log call below
			    // still reads the egg through the local array after the removal.
			    apdat_.player_.AddMoney(game.Player.MN_VALUABLE, ((game.Egg)monster[1]).GetPrice());
			    apdat_.player_.RemoveFarmMonster(select_);
			    Assets.MonkeyScript.MonkeyGameLog.SendPlayerPetData("egg", ((game.Egg)monster[1]).GetImgIndex() + "", "2", "WHARF_SHOP_EGG_PRO_SALE_DIALOG", 0, 0,
				apdat_.player_.GetBattleMonsterNum(), apdat_.player_.GetFarmMonsterAllNum(), apdat_.player_.GetFarmMonsterLev(), apdat_.player_.farmMonsters_.Size());
			}
			processStep_ = 1;
			return true;
		    }
		    processStep_ = 2;
		}else if(apdat_.IsPushSoftLabel(3)){
		    processStep_ = 2;
		}		
		
	    }else if(processStep_ == 5){
		if(canvas_.CheckKeyRepeat(Def.KY_UP)){
		    focus_ = (focus_ - 1 + 2) % 2;
		}
		if(canvas_.CheckKeyRepeat(Def.KY_DOWN)){
		    focus_ = (focus_ + 1 + 2) % 2;
		}
		if(canvas_.CheckKeyPulse(Def.KY_ACTION)){
		    // Set first, so both the crew move and the over-limit message end in the slot view.
		    processStep_ = 1;
			
		    if(focus_==0){
			// Adding one must not exceed `GetKeepMonsterMax()`; with 9 kept and a maximum of 10,
			// the move is allowed.
			if(apdat_.player_.GetKeepMonsterNum()+1 <= apdat_.player_.GetKeepMonsterMax())
			 {
			    object[] obj = apdat_.player_.GetFarmMonster(select_);
			    game.Monster monster = ((game.Monster) obj[1]);
			    apdat_.player_.AddWharfCrew(monster);
			     Assets.MonkeyScript.MonkeyGameLog.SendPlayerPetData(monster.type_ +"",monster.modelID_ + "", "1", "WHARF_SHOP_EGG_PRO_MONSTER_COMMAND", 
				apdat_.player_.GetFarmMonsterNum2(monster.modelID_), apdat_.player_.GetFarmMonsterTypeLev(monster.modelID_),
				apdat_.player_.GetBattleMonsterNum(), apdat_.player_.GetFarmMonsterAllNum(), apdat_.player_.GetFarmMonsterLev(), apdat_.player_.farmMonsters_.Size());
			 }
			else
			 {
			    return Push(MakeDialog(bririlin.unity.util.Language.TranslateText("最大をこえてしまいます",true)));
			 }
		    }
		    else if(focus_ == 1)
		    {
			object[] obj = apdat_.player_.GetFarmMonster(select_);
			game.Monster monster = ((game.Monster) obj[1]);
			if((monster).human_ == null)
			{
			    // The farewell confirmation in step 7 opens on its first choice, which sells.
			    focus_ = 0;
			    processStep_ = 7;
			}
		    }
		}else if(apdat_.IsPushSoftLabel(3))
		{
		    processStep_ = 1;
		    return true;
		}		

	    }else if(processStep_ == 7) {
		if(canvas_.CheckKeyRepeat(Def.KY_UP) ||canvas_.CheckKeyRepeat(Def.KY_DOWN)){
		    focus_ = (focus_ + 1 + 2) % 2;
		}
		if(canvas_.CheckKeyPulse(Def.KY_ACTION)){
		    // Focus 0 sells the monster for `GetSalePrice()` and frees the slot. Either choice
		    // returns to the slot view.
		    if(focus_==0){// 売却
		        object[] obj = apdat_.player_.GetFarmMonster(select_);
			apdat_.player_.AddMoney(game.Player.MN_VALUABLE, ((game.Monster)obj[1]).GetSalePrice());
			apdat_.player_.RemoveFarmMonster(select_);
			Assets.MonkeyScript.MonkeyGameLog.SendPlayerPetData(((game.Monster)obj[1]).type_ + "", ((game.Monster)obj[1]).modelID_ + "", "2", "WHARF_SHOP_EGG_PRO_GOOD_BYE_COMMAND", 
				apdat_.player_.GetFarmMonsterNum2(((game.Monster)obj[1]).modelID_), apdat_.player_.GetFarmMonsterTypeLev(((game.Monster)obj[1]).modelID_),
				apdat_.player_.GetBattleMonsterNum(), apdat_.player_.GetFarmMonsterAllNum(), apdat_.player_.GetFarmMonsterLev(), apdat_.player_.farmMonsters_.Size());
		    }
		    processStep_=1;
		}else if(apdat_.IsPushSoftLabel(3)) {
		    processStep_ = 1;
		}
	    }else if(processStep_ == 8) {
		if(canvas_.CheckKeyRepeat(Def.KY_UP) ||canvas_.CheckKeyRepeat(Def.KY_DOWN)){
		    focus_ = (focus_ + 1 + 2) % 2;
		}
		if(canvas_.CheckKeyPulse(Def.KY_ACTION)){
		    if(focus_==0){// 解除
			object[] obj = apdat_.player_.GetFarmMonster(select_);
			game.Monster monster = ((game.Monster) obj[1]);
			// If the monster is in the attacking force of the current search battle, the release
			// is dropped. This form pops, and the result of `CheckChangeEventArea` is pushed in
			// its place.
			if(apdat_.player_.searchCourse_ != null && apdat_.player_.searchCourse_.battle_ != null)
			{
			    java.util.Vector attackerForce = (java.util.Vector)apdat_.player_.searchCourse_.battle_.force_[game.Def.SIDE_ATTACK];
			    for(int i = 0; i < attackerForce.Size(); ++i)
			    {
				game.SearchFighter searchFighter = (game.SearchFighter)attackerForce.ElementAt(i);
				if(searchFighter.crew_ == monster)
				{
				    Pop();
				    return Push(apdat_.player_.CheckChangeEventArea());
				}
			    }
			}
			
			// Removes the monster's human before detaching it. The removal runs in this order: the
			// human list, then battle groups, then the house link, and last the `human_`
			// reference.
			apdat_.humans_[0].RemoveElement(monster.human_);
			java.util.Vector battleGroupList = apdat_.player_.battleGroup_[0];
			// Walks backwards so that `RemoveElementAt` does not shift entries still to be
			// visited.
			for (int ii = battleGroupList.Size() - 1; 0 <= ii; --ii) {
			    game.BattleGroup group = (game.BattleGroup) battleGroupList
				.ElementAt(ii);
			    if (group.GetDeckFighter(monster.human_) != null
				|| group.IsInDeadFighter(monster.human_)) {
				// Clears the target link on both groups so that no group keeps pointing at the
				// removed one.
				if (group.targetGroup_ != null) {
				    group.targetGroup_.targetGroup_ = null;
				}
				group.targetGroup_ = null;
				battleGroupList.RemoveElementAt(ii);
			    }
			}
			game.map.ShipInChip isc = monster.human_.GetHouseChip();
			// Frees the house the human lived in by setting its `humanHouseID_` to -1.
			if (isc != null)
			    ((game.map.ShipInChip) isc).building_.humanHouseID_ = -1;
			monster.human_ = null;
		    }
		    processStep_ = 1;
		    return true;
		}else if(apdat_.IsPushSoftLabel(3)) {
		    processStep_ = 1;
		}
	    }else if(processStep_ == 9) {
		SlipHorizontallScrollControl(apdat_.player_.GetFarmMax(),10,42,2);
		if(canvas_.CheckKeyPulse(Def.KY_ACTION)) {
		    // The first confirm records a slot in `value2_`. The second swaps it with the slot
		    // under the cursor and clears the record.
		    if(value2_ == -1)
		    {
			value2_ = select_;
		    }
		    else
		    {
			apdat_.player_.ChangeFarmMonster(value2_, select_);
			value2_ = -1;
		    }		    			
		}else if(apdat_.IsPushSoftLabel(3)) {
		    // Cancel first drops a pending pick; a second cancel returns to the top menu.
		    if(value2_ == -1) {
			processStep_ = 0;
		    } else {
			value2_ = -1;
		    }
		}
	    }
	    return true;
	}

	/// <summary>
	/// Returns one entry per warehouse item whose type tag is 1. Each entry is {int[]{ship map
	/// index, chip X, chip Y}, egg}. With no such item the vector is empty, which callers check
	/// before opening a dialog.
	/// </summary>
	Vector<object[]> GetEggList() {
	    Vector<object[]> eggList = new Vector<object[]>();
	    game.map.ShipInMap[] inMaps = apdat_.player_.currentShip_.GetShip().inMap_;
	    for(int mapIndex = 0; mapIndex < inMaps.Length; mapIndex++){
		java.util.Vector warehouseChips = inMaps[mapIndex].warehouseChips_;
		for(int chipIndex = 0; chipIndex < warehouseChips.Size(); chipIndex++){
		    game.map.ShipInChip chip = (game.map.ShipInChip)warehouseChips.ElementAt(chipIndex);
		    Vector<object[]> items = chip.building_.GetWarehouseItem();
		    for(int itemIndex = 0; itemIndex < items.Size(); itemIndex++){
			object[] item = items.ElementAt(itemIndex);
			int itemType = ((java.lang.JInteger)item[0]).IntValue();
			if(itemType != 1){
			    continue;
			}
			game.Egg egg = (game.Egg)item[1];
			// Records the map index and chip coordinates alongside the egg, so that the entry says
			// where the egg is stored.
			eggList.Add(new object[]{ new int[]{ mapIndex, chip.GetAX(), chip.GetAY() }, egg });
		    }
		}
	    }
	    return eggList;
	}

    }
}
