/*
 * Player logic for starting a new game, seating crew at the wharf or on the current ship, running
 * the search quest, and replaying queued casket rewards. A search moves through searchState_:
 * GoSearchArea sets it to 1, ProSearch moves it to 2 once every member has arrived, and back to 0
 * when searchCourse_ finishes. The members come from searchForceIndex_, a list of one-element int
 * arrays that name force groups; GetSearceForce and AddSearceForceNum both read and rewrite it.
 * Casket rewards sit in reserveCasket_ as tagged object arrays. ProReserveCasket advances one
 * entry a frame at a time through a shared scr array, and DrawReserveCasket renders that same
 * entry from the same scr values.
 */
using bririlin.unity.graph;
using bririlin.unity.ui;
using bririlin.unity.secure;
using bririlin.unity.util;
using form;
using game.map;
using ext.util;
using data;

namespace game
{
	public partial class Player
	{
		/// <summary>
		/// Only types 2 and 3 can get the special dialog. Type 2 always qualifies, and returns
		/// SubForm 93 outright when the medal bank holds more than zero. Type 3 qualifies only when
		/// value is at most the stamina maximum. A qualifying case gets SubForm 66 with mode_ set
		/// to the type and a two-button dialog whose labels are joined by a tab. For example, type
		/// 3 with value 50 and a maximum of 40 falls through to the plain dialog built from text.
		/// </summary>
		public static form.SubForm CreateLowCostDialog(int type, long value){
			string text = GetLowCostText(type);
			
			if((type == 2 || type == 3)){
				bool isDialog = false;
				if(type == 3){
					if(value <= apdat_.player_.GetStaminaMax()){
						isDialog = true;
					}
				}else if(type == 2){
					isDialog = true;
				}
				
				if(isDialog){
					if(type == 2){
						if(0 < apdat_.player_.medalBank_.Get()){
							return new form.SubForm(93);
						}
					}
					
					form.SubForm subf = new form.SubForm(66);
					subf.mode_ = type;
					subf.dialog_ = form.SubForm.MakeDialog(Language.TranslateText("メダルが足りません<br>ショップを開きます", true), Language.TranslateText("ｼｮｯﾌﾟへ", true) + "\t" + Language.TranslateText("ﾎﾞｰﾅｽへ", true));
					return subf;
				}
			}
			
			return form.SubForm.MakeDialog(text);
		}
		
		/// <summary>
		/// Passes true as the fourth argument to Land.DrawKing; DrawMyKingAngry below differs only
		/// by passing false.
		/// </summary>
		public static void DrawMyKingWait(Graphics g, int x, int y, bool left){
			data.Land.DrawKing(g, x, y, true, left, 0);
		}
		
		public static void DrawMyKingAngry(Graphics g, int x, int y, bool left){
			data.Land.DrawKing(g, x, y, false, left, 0);
		}

	    public string GetMyLandName()
	    {
	        return this.saveName_;
	    }
		
        /// <summary>
        /// countryIndex_ must be set before GetCountry() is called, and wharf_ must exist before
        /// the crew is placed on its map.
        /// </summary>
        public void NewGame(int countryIndex, string name, int jobID, int gender)
        {
        	AddMedal(0, 5);
        	countryIndex_ = countryIndex;
        	landMap_ = GetCountry().GetLandMap();
			
        	wharf_ = Wharf.Create(0);
			
			
			Human hum = null;
			
			{
				data.Job job = apdat_.jobList_[jobID];
				// Builds the model from charList_[0] with the job's sample weapon and the given
				// gender; the three -1 arguments are passed through unchanged.
				data.CharModel mod = apdat_.charList_[0].CreateChar(jobID, (int) job.sampleWeapon_, -1, -1, -1, gender);
				Character crew = new Character(mod, 1);
				// Resets find_ to 0 on every equip slot listed in EquipData.classList; empty slots
				// are skipped.
				for(int q = 0; q < data.EquipData.classList.Length; q++){
					data.EquipData eq = crew.GetEquip(q);
					
					if(eq != null){
						eq.find_ = 0;
					}
				}
				crew.SetName(name);
				
				hum = new Human(crew);
				apdat_.humans_[0].AddElement(hum);
				
				hum.SetMap(wharf_.wharfMap_);
			
				WharfMap map = wharf_.wharfMap_;
				{
					// Takes the first parent chip whose block type_ is 3, offsets its AX/AY by the
					// block's arrive values to reach the arrival chip, and places the human at
					// that cell's centre. If no chip matches, the position is left unset.
					for(int q = 0; q < map.parentChips_.Size(); q++){
						WharfChip child = (WharfChip) map.parentChips_.ElementAt(q);
						
						data.WharfBlock block = child.GetArea().GetBlock();
						data.WharfBlock.BlockInfo info = child.GetArea().GetBlockInfo();
						
						if(block.type_ != 3){
							continue;
						}
				
						WharfChip arc = map.mapchips_[child.GetAY() + info.arriveY_][child.GetAX() + info.arriveX_];
						
						int[] cen = map.GetCellCenter((int) arc.GetAX(), (int) arc.GetAY());
						hum.SetPosition(cen, 2);
					
						break;
					}
				}
			}
			
			// Replaces force_ with a new Vector, so any earlier groups are dropped. Group 0 then
			// gets element 0 of humans_[0], which is the new human when that list started out
			// empty.
			this.force_ = new java.util.Vector();
			this.AddForce(0, (Human) apdat_.humans_[0].ElementAt(0));
			
			// Both the player cursor and the game form's cursor are centred on the new human after
			// the form's scale is reset.
			this.SetCursor((int) hum.x_, (int) hum.y_);
			
			apdat_.frmGame_.ScaleReset();
			apdat_.frmGame_.SetCursor((int) hum.x_, (int) hum.y_);
			
			this.crewState_ = 0;
        }
		
		/// <summary>
		/// Adds a hired crew member to humans_[0]. A monster that fails CheckSortie or
		/// CheckBattleMonsterAdd(0) gets isExtForce_ = 1, and GetQuestForce skips humans with that
		/// flag.
		/// </summary>
		public void AddWharfCrew(Crew model){
			
			Human hum = new Human(model);
			apdat_.humans_[0].AddElement(hum);
			
			if(hum.crew_ is Monster){
				Monster monster = (Monster) hum.crew_;
				
				Lib.Log("rank=" + monster.CheckSortie());
				Lib.Log("add=" + this.CheckBattleMonsterAdd(0));
				if(!monster.CheckSortie() || !this.CheckBattleMonsterAdd(0)){
                    hum.isExtForce_ = 1;
				}
			}

            // With no current ship, the human is placed on the wharf arrival cell, chosen by the
            // same search NewGame uses.
            if (currentShip_ == null)
            {
				hum.SetMap(wharf_.wharfMap_);
			
				WharfMap map = wharf_.wharfMap_;
				{
					for(int q = 0; q < map.parentChips_.Size(); q++){
						WharfChip child = (WharfChip) map.parentChips_.ElementAt(q);
						
						data.WharfBlock block = child.GetArea().GetBlock();
						data.WharfBlock.BlockInfo info = child.GetArea().GetBlockInfo();
						
						if(block.type_ != 3){
							continue;
						}
				
						WharfChip arc = map.mapchips_[child.GetAY() + info.arriveY_][child.GetAX() + info.arriveX_];
						
						int[] cen = map.GetCellCenter((int) arc.GetAX(), (int) arc.GetAY());
						hum.SetPosition(cen, 2);
					
						break;
					}
				}
			}else{
				// SetMyRoom runs before homeLevel_, homeX_ and homeY_ are read to pick the ship
				// floor and the cell.
				this.SetMyRoom(hum, true);
				
				
				ShipInMap sim = currentShip_.GetShip().inMap_[(int) hum.homeLevel_];
				hum.SetMap(sim);
				
				int[] cen = sim.GetCellCenter((int) hum.homeX_, (int) hum.homeY_);
				hum.SetPosition(cen[0], cen[1], 2);
			}
		}
		
		
        /// <summary>
        /// サーチ/調査 中に場所を変更できるか　サーチ/調査変更できないときDialogを返す
        /// </summary>
        public form.SubForm CheckChangeEventArea()
        {
            // Returns a dialog explaining why the event area cannot change, or null when it can.
            // The checks go in order: an active search, then, while on a ship, a survey area, a
            // pirate ship, arriveNetBattle_ equal to 0, and finally ship state 1 or 2 with a city
            // set.
            if (searchState_ != 0)
            {
                string text;
                // Japanese text puts the area name before the course name; other languages format
                // only the course name into the translated template.
                if (Language.Japanese())
                {
                    text = this.searchCourse_.course_.GetArea().name_ + ":" + this.searchCourse_.course_.name_ +
                           Language.TranslateText("を\nクエスト中です", true);
                }
                else
                {
                    text = MyFormBase.LT("<0>を\nクエスト中です", this.searchCourse_.course_.name_);
                }
                return form.SubForm.MakeDialog(text);
            }
            else if (currentShip_ != null)
            {
                LandArea area = currentShip_.GetLandArea();
                ShipData shipData = currentShip_.GetPirateShip();

                if (area != null)
                {
                    return form.SubForm.MakeDialog(Language.LT("<0>を\n測量中です", area.GetNameA()));
                }
                else if(shipData != null)
                {
                    return form.SubForm.MakeDialog(Language.LT("<0>を\n討伐中", shipData.name_));
                }
                else if (currentShip_.arriveNetBattle_ == 0)
                {
                    return form.SubForm.MakeDialog(MyFormBase.LT("Net対戦へ向かっています"));
                }else if (currentShip_.state_ == 1 ||
                         currentShip_.state_ == 2)
                {
                    data.City c = currentShip_.GetCity();
                    // A ship in state 1 or 2 with no city falls through and returns null.
                    if (c != null)
                    {
                        return form.SubForm.MakeDialog(MyFormBase.LT("<0>へ\n向かっています", c.GetName()));
                    }
                }
            }
            return null;
        }
		
        //サーチ/調査時に出撃出来るキャラを返す
		public java.util.Vector GetSearceForce(bool check = false){
			// Gathers every member of each group named in searchForceIndex_. An entry whose group
			// is out of range or empty is overwritten with -1, so this read also changes the index
			// list. For example, with group sizes [0,3,2] and entries {1},{0}, it returns three
			// members and sets the second entry to -1.
			java.util.Vector force = new java.util.Vector();
		
			java.util.Vector his = this.GetForce();
			
			int i;
			for(i = 0; i < this.searchForceIndex_.Size(); i++){
				int[] index = (int[]) this.searchForceIndex_.ElementAt(i);
				
				if(ext.util.Lib.CheckLength(his, index[0])){
					java.util.Vector child = (java.util.Vector) his.ElementAt(index[0]);
					
					if(0 < child.Size()){
						int q;
						for(q = 0; q < child.Size(); q++){
							force.AddElement(child.ElementAt(q));
						}
					}else{
						index[0] = -1;
					}
				}else{
					index[0] = -1;
				}
			}
			
			if(0 < force.Size()){
				return force;
			}
			
			// With check set, an empty result is returned as is and no group is picked.
			if(check){
				return force;
			}

			// Fallback: the first non-empty group is written into the first index entry, and that
			// group's own Vector is returned rather than a copy. If every group is empty, it
			// returns null.
			for(i = 0; i < his.Size(); i++){
				java.util.Vector child = (java.util.Vector) his.ElementAt(i);
				
				if(0 < child.Size()){
					this.searchForceIndex_.FirstElement()[0] = i;
					
					return child;
				}
			}

        	return null;
        }
        
        //サーチ/調査時に出撃数を増やす
        public void AddSearceForceNum(){
        	
        	// Calling GetSearceForce first clears stale entries to -1, so the scan below sees the
        	// current list.
        	this.battleForceLineNum_.Add(1);
        	
        	this.GetSearceForce(false);
        	
        	java.util.Vector his = this.GetForce();
        	
        	int lastIndex = -1;
        	
        	//拡張を入れる場所を決める
        	for(int i = 0; i < his.Size(); i++){
        		if(((java.util.Vector) his.ElementAt(i)).Size() <= 0){
        			continue;
        		}

				bool isNonAdded = true;
				
				for(int q = 0; q < this.searchForceIndex_.Size(); q++){
					int[] arr = (int[]) this.searchForceIndex_.ElementAt(q);
					
					if(arr[0] == i){
						isNonAdded = false;
						break;
					}
				}
				
				if(!isNonAdded){
					continue;
				}
				
				lastIndex = i;
				break;
        	}
        	
        	this.searchForceIndex_.AddElement(new int[]{lastIndex});
        }
        
		/// <summary>
		/// An existing SearchCourse is kept only when the course id is the same; otherwise the old
		/// one is disposed and a new one is built.
		/// </summary>
		public void GoSearchArea(data.CourseData course){
			
			int id = course.id_;
			
			if(this.searchAreaIndex_ != id || this.searchCourse_ == null){
				if(this.searchCourse_ != null){
					this.searchCourse_.Dispose();
				}
				
				this.searchCourse_ = new SearchCourse(course);
			}
			
			this.searchAreaIndex_ = course.id_;
			
			this.GoSearch();
			
			// State 1 is set after GoSearch, and ProSearch then waits for the members to arrive.
			this.searchState_ = 1;
		}
		
		/// <summary>
		/// The first member leads itself, and every other member gets the first member's crew as
		/// searchLeader_. The states are set in a second loop because isWharf must cover all
		/// members first: state 4 when every member is on a WharfMap, otherwise state 7.
		/// </summary>
		private void GoSearch(){
			
			java.util.Vector force = this.GetSearceForce();
			bool isWharf = true;
			
			{
				for(int i = 0; i < force.Size(); i++){
					Human hum = (Human) force.ElementAt(i);
					hum.Clear();
					
					hum.searchLeader_ = null;
					if(i == 0){
						hum.searchLeader_ = hum.crew_;
					}else{
						hum.searchLeader_ = ((Human) force.ElementAt(0)).crew_;
					}
					
					if(!(hum.map_ is WharfMap)){
						isWharf = false;
					}
				}
				
				for(int i = 0; i < force.Size(); i++){
					Human hum = (Human) force.ElementAt(i);
					hum.ChangeState(!isWharf ? 7 : 4);
				}
			}
        }
		
		/// <summary>
		/// searchAreaIndex_ holds the course id_ stored by GoSearchArea and is used directly as an
		/// index into courseDataList_; -1 means no course.
		/// </summary>
		public data.CourseData GetSearchCourse(){
			if(this.searchAreaIndex_ == -1){
				return null;
			}
			
			return (data.CourseData) apdat_.courseDataList_[this.searchAreaIndex_];
		}

        /// <summary>
        /// Called per frame. Both state-1 blocks run in the same call, so members that leave search
        /// state get GoSearch issued again before the arrival check.
        /// </summary>
        private void ProSearch()
        {
        	if(this.searchState_ != 0){
        		if(this.searchState_ == 1){
					
					java.util.Vector force = this.GetSearceForce();
					
					//現在の探索メンバーが街から出発したかどうか
					{
						bool isArrivSearchReady = true;
						int i;
						for(i = 0; i < force.Size(); i++){
							Human hum = (Human) force.ElementAt(i);
							if(!hum.IsSearchState()){
								isArrivSearchReady = false;
								break;
							}
						}
						
						if(!isArrivSearchReady){
							this.GoSearch();
						}
					}
					
					//探索メンバーが探索位置へ着いた時
					{
						bool arrivArea = true;
						
						int i;
						for(i = 0; i < force.Size(); i++){
							Human hum = (Human) force.ElementAt(i);
							// The search starts only when every member is in state 6. Their battle
							// HP and SP are refilled to maximum before StartSearch.
							if(hum.state_ != 6){
								arrivArea = false;
								break;
							}
						}
						
						
						if(arrivArea){
							for(i = 0; i < force.Size(); i++){
								Human hum = (Human) force.ElementAt(i);
								hum.crew_.battleHP_ = (XInt) hum.crew_.GetHPMax();
								hum.crew_.battleSP_ = (XInt) hum.crew_.GetMPMax();
							}
						
							this.searchCourse_.StartSearch();
							this.searchState_ = 2;
						}
					}
				}else if(this.searchState_ == 2 && this.searchCourse_.ProSearch()){
					//最後に戻ってくる
					java.util.Vector force = this.GetQuestForce(false, false);
					
					int i;
					for(i = 0; i < force.Size(); i++){
						Human hum = (Human) force.ElementAt(i);
						hum.AddCommandHide(1);
						hum.AddCommandState(0);
					}

					this.searchCourse_.Dispose();
					this.searchCourse_ = null;
					this.searchState_ = 0;
				}
			}
        }
		
		/// <summary>
		/// A survey takes every member of every force group; otherwise the search force is used.
		/// </summary>
		public java.util.Vector GetQuestForce(bool isSurvey, bool isLive){
			java.util.Vector force = null;
			
			//第二、第三パーティ
			if(isSurvey){
				force = new java.util.Vector();
				
				java.util.Vector his = this.GetForce();
				
				int i;
				for(i = 0; i < his.Size(); i++){
					java.util.Vector child = (java.util.Vector) his.ElementAt(i);
					
					int q;
					for(q = 0; q < child.Size(); q++){
						force.AddElement(child.ElementAt(q));
					}
				}
			}else{
				force = this.GetSearceForce();
			}
			
			bool isMounsterFirst = false;
			{
				int i;
				for(i = 0; i < force.Size(); i++){
					Human hum = (Human) force.ElementAt(i);
					
					// One monster-master character is enough to bring along the monsters.
					if(hum.crew_ is Character && ((Character) hum.crew_).IsMonsterMaster()){
						isMounsterFirst = true;
						break;
					}
				}
			}

	    	// Appends every monster in humans_[0] that has no isExtForce_ flag.
	    	if(isMounsterFirst || isSurvey){
		    	for(int i = 0; i < apdat_.humans_[0].Size(); i++){				    		
		    		Human hum = (Human) apdat_.humans_[0].ElementAt(i);
		        	
		    		if(hum.crew_ is	 Monster){
							if(hum.isExtForce_ == 1){
								continue;
							}
							
							force.AddElement(hum);
					}
				}
			}
			
	    	//戦って瀕死になったら¥た残りを安全な状態にする
			if(isLive){
				// Walks backward so that removing a dead member does not shift entries not yet
				// visited.
				for(int i = force.Size() - 1; 0 <= i; i--){
					Human hum = (Human) force.ElementAt(i);
					
					if(hum.crew_.IsDead()){
						force.RemoveElementAt(i);
					}
				}
			}
			
			return force;
		}
		
		
			
		/// <summary>
		/// An active search course draws alone. Otherwise sailing is tried first, then the survey
		/// course, and the return value says whether one of them drew.
		/// </summary>
		public bool DrawSearch(Graphics g, int ofx, int ofy){
			if(this.searchCourse_ != null){
	    		return this.searchCourse_.DrawSearch(g, ofx, ofy);
	    	}else{
	    		if(this.DrawSailing(g, ofx, ofy)){
	    			return true;
	    		}
	    		
	    		if(this.surveyCourse_ != null && this.surveyCourse_.Draw(g, ofx, ofy)){
	    			return true;
	    		}
	    	}
	    	
	    	return false;
		}
		
		/// <summary>
		/// A search battle takes precedence over a survey battle; 0 means neither has a battle
		/// open.
		/// </summary>
		public int GetBattleHeight(){
			if(this.searchCourse_ != null && this.searchCourse_.battle_ != null){
	    		return this.searchCourse_.battle_.openHeight_;
	    	}
	    	
			if(this.surveyCourse_ != null && this.surveyCourse_.battle_ != null){
	    		return this.surveyCourse_.battle_.openHeight_;
	    	}
				
	    	return 0;
		}
		
		/// <summary>
		/// Each entry is an object array with a boxed type tag at index 0: 0 for a normal reward
		/// with an info array, 1 for a battle reward, and 2 for an egg.
		/// </summary>
		public void AddReserveCasketNormal(int[] info){
			this.reserveCasket_.AddElement(new object[]{new java.lang.JInteger(0), info});
		}
		
		public void AddReserveCasketBattle(object[] obj){
			int[] info = (int[]) obj[0];
			Crew crew = (Crew) obj[1];
			// Copies only the first three ints of obj[0] and stores obj[1] as the crew.
			this.reserveCasket_.AddElement(new object[]{new java.lang.JInteger(1), new int[]{info[0], info[1], info[2]}, crew});
		}
		
		public void AddReserveCasketEgg(Egg egg){
			this.reserveCasket_.Add(new object[]{new java.lang.JInteger(2), egg});
		}
		
        /// <summary>
        /// Advances the entry at index by one frame. scr[0] is a frame timer, scr[1] the phase, and
        /// scr[2] an amount held for memory rewards. It returns true once the entry's animation is
        /// done, and also when index is out of range.
        /// </summary>
        public bool ProReserveCasket(int[] scr, int index, java.util.Vector capture)
        {
        	if(!ext.util.Lib.CheckLength(this.reserveCasket_, index)){
				return true;
			}
			
			object[] reserve = (object[]) this.reserveCasket_.ElementAt(index);
			int type = ((java.lang.JInteger) reserve[0]).IntValue();
			
			// Phase 0 moves to 1 at once. Phases 1 and 2 each last 11 frames, because the timer
			// must exceed 10. Phase 3 plays sound 24 on its first frame and grants the reward once
			// the timer exceeds twice that effect's frame count; with 12 effect frames, that is on
			// the 25th frame.
			if(type == 0){
				int[] info = (int[]) reserve[1];
				
				if(scr[1] == 0){
					scr[1] = 1;
				}
				
				if(scr[1] == 1){
					scr[0] += 1;
					if(10 < scr[0]){
						scr[0] = 0;
						scr[1] = 2;
					}
				}else if(scr[1] == 2){
					scr[0] += 1;
					if(10 < scr[0]){
						scr[0] = 0;
						scr[1] = 3;
					}
				}else if(scr[1] == 3){
					if(scr[0] == 0){
						apdat_.PlaySe(24);
					}
					scr[0]++;
					if(apdat_.GetEffectMaxFrame(24) * 2 < scr[0]){
						// info[0] chooses the reward: 0 research points, 1 one equip, 2 items
						// (info[2] of them, or one when absent), 3 one ship chip, 4 money. Any
						// other value grants nothing but still finishes.
						if(info[0] == 0){
							AddResearchPoint(0, info[1], info[2]);
							
							// When info[1] is 1, the grant is also logged along with the current
							// medal count.
							if(info[1] == 1){
								Assets.MonkeyScript.MonkeyGameLog.SendPlayerCoinData(
									0.ToString(),
									info[2].ToString(),
									apdat_.GetMedal().ToString(),
						        	"SFProReserveCasket",
						        	"1"
								);
							}
						}else if(info[0] == 1){
							apdat_.equipList_[info[1]].Add(1);
						}else if(info[0] == 2){
							if(info.Length < 3){
								apdat_.itemList_[info[1]].Add(1);
							}else{
								apdat_.itemList_[info[1]].Add(info[2]);
							}
						}else if(info[0] == 3){
							apdat_.shipInChipModel_[info[1]].Add(1);
						}else if(info[0] == 4){
							AddMoney(2, info[1]);
						}
					
					    return true;
					}
				}
			}else if(type == 1){
				int[] info = (int[]) reserve[1];
				Crew crew = (Crew) reserve[2];

				// Unlike type 0, the analyze item is added in phase 0, with rank info[3] or 1 when
				// absent. On failure, sound 42 plays and phase 1 runs for twice effect 21's frame
				// count, then ends.
				if(info[0] == 0){
					if(scr[1] == 0){
						scr[0] = 0;
						int rank = info.Length <= 3 ? 1 : info[3];
						
						if(this.AddAnalyzeItem(info[1], info[2], rank)){
							scr[1] = 2;
						}else{
							scr[1] = 1;
							apdat_.PlaySe(42);
						}
					}else if(scr[1] == 1){
						scr[0] += 1;
						if(apdat_.GetEffectMaxFrame(21) * 2 < scr[0]){
							return true;
						}
					//受取で帰らせないために1フレを挟む
					}else if(scr[1] == 2){
						scr[1] = 3;
					}else if(scr[1] == 3){
						// Phases 3 and 4 last 11 frames each, and phase 5 ends after twice effect
						// 24's frame count.
						scr[0] += 1;
						if(10 < scr[0]){
							scr[0] = 0;
							scr[1] = 4;
						}
					}else if(scr[1] == 4){
						scr[0] += 1;
						if(10 < scr[0]){
							scr[0] = 0;
							scr[1] = 5;
						}
					}else if(scr[1] == 5){
						if(scr[0] == 0){
							apdat_.PlaySe(24);
						}
						scr[0] += 1;
						if(apdat_.GetEffectMaxFrame(24) * 2 < scr[0]){
							return true;
						}
					}
				}else if(info[0] == 1){
					// Phase 0 copies the amount memory[2] into scr[2] so that DrawReserveCasket
					// can show it. memory[0] selects money, research points or item memory[1],
					// which are granted at the end.
					int[] memory = (int[]) reserve[3];
					
					if(scr[1] == 0){
						scr[2] = memory[2];
						scr[1] = 1;
					}
				
					if(scr[1] == 1){
						scr[0] += 1;
						if(10 < scr[0]){
							scr[0] = 0;
							scr[1] = 2;
						}
					}else if(scr[1] == 2){
						scr[0] += 1;
						if(10 < scr[0]){
							scr[0] = 0;
							scr[1] = 3;
						}
					}else if(scr[1] == 3){
						if(scr[0] == 0){
							apdat_.PlaySe(24);
						}
						scr[0]++;
						if(apdat_.GetEffectMaxFrame(24) * 2 < scr[0]){
							if(memory[0] == 0){
								AddMoney(2, scr[2]);
							}else if(memory[0] == 1){
								AddResearchPoint(0, 0, scr[2]);
							}else if(memory[0] == 2){
								apdat_.itemList_[memory[1]].Add(scr[2]);
							}
							
						    return true;
						}
					}
				}else if(info[0] == 2){
					if(scr[1] == 0){
						scr[1] = 1;
					}
					if(scr[1] == 1){
						scr[0] += 1;
						if(10 < scr[0]){
							scr[0] = 0;
							scr[1] = 2;
						}
					}else if(scr[1] == 2){
						scr[0] += 1;
						if(10 < scr[0]){
							scr[0] = 0;
							scr[1] = 3;
						}
					}else if(scr[1] == 3){
						if(scr[0] == 0){
							apdat_.PlaySe(24);
						}
						scr[0]++;
						if(apdat_.GetEffectMaxFrame(24) * 2 < scr[0]){
							// The captured crew is handed to the caller's capture vector only
							// after the animation completes.
							capture.AddElement(crew);
							
						    return true;
						}
					}
				}
			}else if(type == 2){
				//たまご
				Egg info = (Egg) reserve[1];

				// Follows the same phase sequence as the analyze item, with AddWarehouseEgg
				// deciding success.
				if(scr[1] == 0){
					scr[0] = 0;
					if(this.AddWarehouseEgg(info)){
						scr[1] = 2;
					}else{
						scr[1] = 1;
						apdat_.PlaySe(42);
					}
				}else if(scr[1] == 1){
					scr[0] += 1;
					if(apdat_.GetEffectMaxFrame(21) * 2 < scr[0]){
						return true;
					}
				}else if(scr[1] == 2){
					scr[1] = 3;
				}else if(scr[1] == 3){
					scr[0] += 1;
					if(10 < scr[0]){
						scr[0] = 0;
						scr[1] = 4;
					}
				}else if(scr[1] == 4){
					scr[0] += 1;
					if(10 < scr[0]){
						scr[0] = 0;
						scr[1] = 5;
					}
				}else if(scr[1] == 5){
					if(scr[0] == 0){
						apdat_.PlaySe(24);
					}
					scr[0] += 1;
					if(apdat_.GetEffectMaxFrame(24) * 2 < scr[0]){
						return true;
					}
				}
			}
			
        	return false;
        }
        
        /// <summary>
        /// Reads scr but never writes it. The phase numbers match ProReserveCasket for the same
        /// type, so both must change together.
        /// </summary>
        public void DrawReserveCasket(Graphics g, int casketIndex, int x, int y, int[] scr){
        	if(!ext.util.Lib.CheckLength(this.reserveCasket_, casketIndex)){
				return;
			}
			
			object[] reserve = (object[]) this.reserveCasket_.ElementAt(casketIndex);
			int type = ((java.lang.JInteger) reserve[0]).IntValue();
			
			int timer = scr[0];
			int part = scr[1];
			int value3 = scr[2];
			
			if(type == 0){
				int[] info = (int[]) reserve[1];
				
				// The box sprite's frame depends only on whether the phase is still 0.
				apdat_.resGame_.DrawSeb(g, x, y + 1, 36, (part == 0 ? 0 : 1), 0);
				
				// Converts info[0] into DrawGetCasketBox type codes. A ship chip maps to 4, and
				// money maps to 3 with index 0.
				int myType = 0;
				int myIndex = 0;
				int value = 0;
				if(info[0] == 0){
					myType = 0;
					myIndex = info[1];
					value = info[2];
				}else if(info[0] == 1){
					myType = 1;
					myIndex = info[1];
					value = 1;
				}else if(info[0] == 2){
					myType = 2;
					myIndex = info[1];
					value = info.Length >= 3 ? info[2] : 1;
				}else if(info[0] == 3){
					myType = 4;
					myIndex = info[1];
					value = 1;
				}else if(info[0] == 4){
					myType = 3;
					myIndex = 0;
					value = info[1];
				}
				
				// Phase 1 eases the box up from 10 to 67 pixels over 10 frames, phase 2 passes the
				// timer as the easing frame, and phase 3 draws it fully with effect 24.
				if(part == 1){
						DrawGetCasketBox(g, myType, myIndex, value, x, y - Graph.Easing(10, 67, 10, timer, POINT_MAX_RESOURCES), 10, 0);
					}else if(part == 2){
						DrawGetCasketBox(g, myType, myIndex, value, x, y - 67, 10, timer);
					}else if(part == 3){
						// A ship chip also gets a framed picture, clipped to a 69×69 area inside
						// the frame.
						if(myType == 4){
							int[] box = apdat_.resWindow_.seb[38].GetBoundingRect();
							int px = x - box[2] / 2;
							int py = y - 67;
							apdat_.resWindow_.DrawSeb(g, px, py, 38);
							g.SetClip(px + 4, py + 4, 69, 69);
							apdat_.shipInChipModel_[myIndex].Draw(g, px + 9, py + 38);
							g.ClearClip();
						}
					
						DrawGetCasketBox(g, myType, myIndex, value, x, y - 67, 10, 10);
						
						apdat_.DrawEffect(g, x, y - 67 - 8, 24, timer);
						apdat_.resCom_.DrawSeb(g, x - 16, y - 67 - 4 - 8, 9);
					}
			}else if(type == 1){
				int[] info = (int[]) reserve[1];
				Crew mon = (Crew) reserve[2];
				
				if(info[0] == 0){
					// The level is shown one-based: info[2] of 0 reads as Lv 1.
					string text = apdat_.itemElementList_[info[1]].name_ + Language.TranslateText(" Lv", true) + (info[2] + 1);
					
					// Phase 0 shows the item alone and phase 1 the failure effect with a balloon.
					// Later phases show the item under a name window that slides up in phase 3,
					// widens to the text width plus 24 in phase 4, and shows the text in phase 5.
					if(part == 0){
						apdat_.itemElementList_[info[1]].Draw(g, x, y + 8);
					}else if(part == 1){
						apdat_.DrawEffect(g, x, y, 21, timer);
						data.Balloon.DrawFukidashi(g, 24, x, y - 28);
					}else{
						apdat_.itemElementList_[info[1]].Draw(g, x, y + 8);
						int width = g.GetFont(null).StringWidth(text) + 24;
						
						if(part == 3){
							Lib.DrawWide(g, apdat_.resWindow_, 10, x, y - Graph.Easing(20, 67, 10, timer, POINT_MAX_RESOURCES), 0, 2);
						}else if(part == 4){
							Lib.DrawWide(g, apdat_.resWindow_, 10, x, y - 67, Graph.Easing(0, width, 10, timer, POINT_MAX_RESOURCES), 2);
						}else if(part == 5){
							Lib.DrawWide(g, apdat_.resWindow_, 10, x, y - 67, width, 2);
					    	
					    	g.SetColor(255, 255, 255);
					    	g.DrawStringBold(text, x, y - 67 + 4, Graphics.GetColorOfRGB(128,128,128), 2);
	
							apdat_.DrawEffect(g, x, y - 67 - 8, 24, timer);
							apdat_.resCom_.DrawSeb(g, x - 16, y - 67 - 4 - 8, 9);
						}
					}
					
					// The rank badge is drawn only when a rank above 1 is present.
					if(Lib.CheckLength(info, 3) && 1 < info[3]){
						apdat_.resCom_.DrawSeb(g, x - 7, y - 19, 45, FLAG_NIGHTMARE_MODE);
						apdat_.DrawNumImage(g, 45, info[3], x + 7, y -19, 0, 4);
					}
				}else if(info[0] == 1){
					int[] memory = (int[]) reserve[3];
					
					int myType = 0;
					int myIndex = 0;
					
					// value3 is the amount ProReserveCasket copied from memory[2] in phase 0.
					apdat_.resGame_.DrawSeb(g, x, y, 56, (part == 0 ? 0 : 1));
					if(1 < memory[3]){
						apdat_.resCom_.DrawSeb(g, x - 7, y - 19, 45, FLAG_NIGHTMARE_MODE);
						apdat_.DrawNumImage(g, 45, memory[3], x + 7, y -19, 0, 4);
					}
					
					if(memory[0] == 0){
						myType = 3;
					}else if(memory[0] == 1){
						myType = 0;
						myIndex = 0;
					}else if(memory[0] == 2){
						myType = 2;
						myIndex = memory[1];
					}

					if(part == 1){
						DrawGetCasketBox(g, myType, myIndex, value3, x, y - Graph.Easing(10, 67, 10, timer, POINT_MAX_RESOURCES), 10, 0);
					}else if(part == 2){
						DrawGetCasketBox(g, myType, myIndex, value3, x, y - 67, 10, timer);
					}else if(part == 3){
						DrawGetCasketBox(g, myType, myIndex, value3, x, y - 67, 10, 10);
						
						apdat_.DrawEffect(g, x, y - 67 - 8, 24, timer);
						apdat_.resCom_.DrawSeb(g, x - 16, y - 67 - 4 - 8, 9);
					}
				}else if(info[0] == 2){
					// The captured crew's name window uses phases 1 to 3, the same slide, widen
					// and text steps as the item window.
					mon.Draw(g, x, y, 0, LOG_MAX, 0);
					string text = mon.GetName();
					int width = g.GetFont(null).StringWidth(text) + 24;
					
					if(part == 1){
						Lib.DrawWide(g, apdat_.resWindow_, 10, x, y - Graph.Easing(20, 67, 10, timer, POINT_MAX_RESOURCES), 0, 2);
					}else if(part == 2){
						Lib.DrawWide(g, apdat_.resWindow_, 10, x, y - 67, Graph.Easing(0, width, 10, timer, POINT_MAX_RESOURCES), 2);
					}else if(part == 3){
						Lib.DrawWide(g, apdat_.resWindow_, 10, x, y - 67, width, 2);
				    	
				    	g.SetColor(255, 255, 255);
				    	g.DrawStringBold(text, x, y - 67 + 4, Graphics.GetColorOfRGB(128,128,128), 2);
	
						apdat_.DrawEffect(g, x, y - 67 - 8, 24, timer);
						apdat_.resCom_.DrawSeb(g, x - 16, y - 67 - 4 - 8, 9);
					}
				}
			}else if(type == 2){
				Egg info = (Egg) reserve[1];
				
				// The label combines the translated egg text with the egg's rank, and it is laid
				// out like the analyze-item window.
				string text = Language.TranslateText("たまご Lv", true) + info.GetRank();
				if(part == 0){
					info.Draw(g, (float) x, (float) (y + 8), 0, 0);
				}else if(part == 1){
					apdat_.DrawEffect(g, x, y, 21, timer);
					data.Balloon.DrawFukidashi(g, 24, x, y - 28);
				}else{
					info.Draw(g, (float) x, (float) (y + 8), 0, 0);
					int width = g.GetFont(null).StringWidth(text) + 24;
					
					if(part == 3){
						Lib.DrawWide(g, apdat_.resWindow_, 10, x, y - Graph.Easing(20, 67, 10, timer, POINT_MAX_RESOURCES), 0, 2);
					}else if(part == 4){
						Lib.DrawWide(g, apdat_.resWindow_, 10, x, y - 67, Graph.Easing(0, width, 10, timer, POINT_MAX_RESOURCES), 2);
					}else if(part == 5){
						Lib.DrawWide(g, apdat_.resWindow_, 10, x, y - 67, width, 2);
				    	
				    	g.SetColor(255, 255, 255);
				    	g.DrawStringBold(text, x, y - 67 + 4, Graphics.GetColorOfRGB(128,128,128), 2);

						apdat_.DrawEffect(g, x, y - 67 - 8, 24, timer);
						apdat_.resCom_.DrawSeb(g, x - 16, y - 67 - 4 - 8, 9);
					}
				}
			}
        }
		
		/// <summary>
		/// Forwards with easing length and frame set to 1 and the trailing arguments 1 and false.
		/// </summary>
		public static void DrawGetCasketBox(Graphics g, int type, int index, int value, int x, int y){
				DrawGetCasketBox(g, type, index, value, x, y, 1, 1, 1, false);
			}

		/// <summary>
		/// Passes the easing values through with 2 and true as the last two arguments.
		/// </summary>
		public static void DrawGetCasketBox(Graphics g, int type, int index, int value, int x, int y, int easingLength, int easingFrame){
			DrawGetCasketBox(g, type, index, value, x, y, easingLength, easingFrame, 2, true);
		}
	}
}
