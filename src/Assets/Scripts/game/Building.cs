/*
 * Models one facility placed on the tile map. It holds the facility's chip model and frame, its
 * construction countdown, occupants, monthly visitor history and profit, mood, per-zone affinity
 * and popularity, bath efficacies, combination flags and its routes to rooms, shops, bathhouses,
 * gates and appear points. Update is ticked per frame, and BuildEnd and DestructEnd pass
 * completion or removal to every map chip in the footprint, which extends up and left from (xi_,
 * yi_). All shared state comes through a static AppData singleton that is fetched lazily.
 * Deserialize must be followed by DeserializeFinal once the global human list is loaded, because
 * occupants are stored as indices into it.
 */
namespace game{using java.io;using java.lang;using java.util;using data;using bririlin.unity.ui;using main;public class Building
{private static AppData apdat_;
private static ChipModel[] chipModels_;
public string name_;
private ChipModel model_;
/// <summary>
/// Animation frame of the model; Serialize writes it as a single signed byte.
/// </summary>
private int frame_;
/// <summary>
/// Counts down once per Update while constructing; buildMaxWait_ is the total and must be nonzero
/// whenever GetBuildFrame runs.
/// </summary>
public int buildWait_;
public int buildMaxWait_;
public int xi_;
public int yi_;
/// <summary>
/// Occupants and workers of this facility; each is also held in apdat_.humans_ and is saved as an
/// index into that list.
/// </summary>
public Vector humans_;
public int mood_;
public int sleepingCount_;
public bool sleeping_;
/// <summary>
/// Twelve vectors indexed by the save's month value, each holding int[VRECORD_END] records laid out
/// by the VRECORD_* indices, with the newest record first.
/// </summary>
public Vector[] visitorRecord_;
/// <summary>
/// -1 means no visitor yet; together with lastVisitorMonth_ it lets repeat visits by the same human
/// merge into one record.
/// </summary>
public int lastVisitorId_;
public int lastVisitorMonth_;
/// <summary>
/// Per-zone bonus on top of the model's own affinity; after UpdateAroundAffinity it is a multiple
/// of AFFINITY_UNIT.
/// </summary>
public int[] customerZoneAffinity_;
public int[] popularity_;
public Human reserveCustomer_;
public bool isNameChange_;
public int highestSatisfaction_;
public int highestCharge_;
public int inviteInvestId_;
public int bonusCharge_;
public int bonusSatisfaction_;
public int bonusMood_;
public int lastMonthProfit_;
public int thisMonthProfit_;
public MapChip[] linkRooms_;
public int[] linkRoomsDist_;
public MapChip[] linkAppears_;
public int[] linkAppearsDist_;
public MapChip[] linkShops_;
public MapChip[] linkMBathhouse_;
public MapChip[] linkFBathhouse_;
public MapChip[] linkGates_;
public int[] linkGateDist_;
public bool updateEntranceReserved_;
public int[] efficacies_;
/// <summary>
/// int.MaxValue means idle; otherwise it counts frames while a guest room's sale or check-in
/// animation plays.
/// </summary>
public int checkInOutFrame_;
/// <summary>
/// One entry per CombinationData, set to 1 by UpdateCombinations when that combination is satisfied
/// around this building.
/// </summary>
public sbyte[] combinations_;
/// <summary>
/// Bubble channel: fukidashiNo_ -1 means none. This channel expires in Update, while the
/// drawFukidashi* channel expires only when SetFukidashi is called.
/// </summary>
public int fukidashiTime_;
public int fukidashiTimeMax_;
public int fukidashiNo_;
public int drawFukidashiTime_;
public int drawFukidashiTimeMax_;
public int drawFukidashiNo_;
/// <summary>
/// Human indices read by Deserialize and held until DeserializeFinal can resolve them against the
/// loaded global list.
/// </summary>
private int[] deserializeHumans_;
private int deserializeReserve_;
/// <summary>
/// Scratch buffer shared by all buildings, sized to the chip model count on first use.
/// </summary>
private static int[] updateSpringEfficacy_tmp;
/// <summary>
/// Array indices into a visitor record; note that the save format writes chara, satisfaction,
/// money, which differs from this index order.
/// </summary>
public static int VRECORD_CHARA=0;
public static int VRECORD_MONEY=1;
public static int VRECORD_SATISFACTION=2;
public static int VRECORD_END=3;
public static int FUKIDASHI_HEIGHT=30;
private static int[] updatePopularity_tmp=null;
public Building()
{Init(0,0);}
public Building(int xi,int yi)
{Init(xi,yi);}
/// <summary>
/// Fetches the AppData singleton on first construction and sizes the per-zone and per-combination
/// arrays from its tables.
/// </summary>
private void Init(int xi,int yi)
{if(apdat_ == null){apdat_ = AppData.GetInstance();chipModels_ = apdat_.chipModels_;}
xi_ = xi;yi_ = yi;name_ = "";humans_ = new Vector();lastVisitorId_ = -1;lastVisitorMonth_ = 0;visitorRecord_ = new Vector[12];for(int i=0;
i<visitorRecord_.Length;
i++){visitorRecord_[i] = new Vector();}
// checkInOutFrame_ starts idle and inviteInvestId_ -1 means no pending invitation.
customerZoneAffinity_ = new int[apdat_.customerZone_.Length];popularity_ = new int[apdat_.customerZone_.Length];checkInOutFrame_ = int.MaxValue;inviteInvestId_ = -1;combinations_ = new sbyte[apdat_.combinationData_.Length];bonusCharge_ = 0;bonusSatisfaction_ = 0;bonusMood_ = 0;}
/// <summary>
/// Maps construction progress to stage 0–2: percent done divided by 34. With buildMaxWait_ 300 and
/// buildWait_ 100, (200*100/300)=66, and 66/34=1; at 100 percent 100/34=2, and the clamp keeps it
/// at 2.
/// </summary>
public int GetBuildFrame(){int time=(buildMaxWait_ - buildWait_) * 100 / buildMaxWait_ / 34;
if(time > 2){time = 2;}
return time;}
/// <summary>
/// Returns true only on the tick where construction finishes.
/// </summary>
public bool Update()
{bool ret=false;
// The stage is sampled before the decrement so the offscreen buffer is redrawn only when the
// visible construction stage changes.
if(buildWait_ > 0){int oldTime=GetBuildFrame();
buildWait_--;
if(buildWait_ == 0){BuildEnd();
ret = true;
// For non-garden models the completion bubble goes on the enclosing structure building if there is
// one, otherwise on this building.
if(!Check(ChipModel.FLAG_GARDEN)){Building structBuilding=apdat_.map_.GetStructBuilding(xi_,yi_);
if(structBuilding == null){SetFukidashi((int)AppData.FUKIDASHI_KANRYOU,20);}
else
{structBuilding.SetFukidashi((int)AppData.FUKIDASHI_KANRYOU,20);}
}
}
else{if(oldTime != GetBuildFrame()){apdat_.frmGame_.ResetOffscreen();}
}
}
if(fukidashiNo_ != -1){fukidashiTime_++;
if(fukidashiTime_ > fukidashiTimeMax_){fukidashiNo_ = -1;}
}
// An empty facility cannot be sleeping, so both sleep fields reset.
if(humans_.Size() == 0){sleeping_ = false;
sleepingCount_ = 0;}
// The modulo wraps the counter: at int.MaxValue-1 the next value is int.MaxValue % int.MaxValue =
// 0, so it never reaches int.MaxValue.
if(sleeping_){sleepingCount_ = (sleepingCount_+1) % int.MaxValue;}
// The guest-room counter runs until it passes the sale animation length when empty, or the
// check-in animation length when occupied, then returns to idle.
if((GetModel(true).type_ == ChipModel.TYPE_GUEST_ROOM) && (checkInOutFrame_ < int.MaxValue)){checkInOutFrame_++;
if(humans_.Size() == 0)
{if(checkInOutFrame_ >= apdat_.resGame_.seb[AppData.RESGAME_SEB_SALE].GetMaxFrame()){checkInOutFrame_ = int.MaxValue;}
}
else{if(checkInOutFrame_ >= apdat_.resGame_.seb[AppData.RESGAME_SEB_CHECK_IN].GetMaxFrame()){checkInOutFrame_ = int.MaxValue;}
}
}
// The invitation link is dropped once the investment reaches the complete, found or unfound state.
if(inviteInvestId_ != -1){InvestData invest=apdat_.investData_[inviteInvestId_];
if(invest.state_ == InvestData.STATE_COMPLETE || invest.state_ == InvestData.STATE_FINDED || invest.state_ == InvestData.STATE_UNFINDED){inviteInvestId_ = -1;}
}
return ret;}
/// <summary>
/// The rotated variant comes from ConvertRotateModel; stats, upkeep and flags are read from it
/// throughout.
/// </summary>
public ChipModel GetModel(bool rotate)
{if(rotate){return apdat_.ConvertRotateModel(model_);}
return model_;}
public ChipModel GetModel()
{return model_;}
public int GetModelId()
{if(model_ == null)
{return -1;}
return model_.id_;}
public void SetModelId(int id)
{SetModelId(id,frame_);}
/// <summary>
/// No-op when both model and frame are unchanged. Otherwise it resets both bubble channels, bumps
/// the rotated model's build count unless it is a child part (parentMapChip_ != -1), and derives a
/// default name from that count.
/// </summary>
public void SetModelId(int id,int frame)
{ChipModel newModel;
if(id == -1)
{newModel = null;}
else
{newModel = apdat_.chipModels_[id];}
if(newModel == model_ && frame == frame_){return;}
model_ = newModel;
frame_ = frame;
fukidashiNo_ = -1;
drawFukidashiNo_ = -1;
newModel = apdat_.ConvertRotateModel(newModel);
if(newModel.parentMapChip_ == -1){newModel.buildCount_++;}
// Japanese names substitute the count into namingFormat_ and fall back to the bare count if the
// result is empty; other languages get "#" plus the count, for example "#3" for the third one
// built.
if(bririlin.unity.util.Language.Japanese())
{name_ = bririlin.unity.util.StringUtil.Replace(newModel.namingFormat_,JString.ValueOf(newModel.buildCount_));
if(StringEx.Length(name_) == 0){name_ = JString.ValueOf(newModel.buildCount_);}
}
else{name_ = "#" + newModel.buildCount_;}
// Baths start from the model's base efficacy ranks; UpdateSpringEfficacy later adds the ranks
// earned from surroundings.
if(newModel.type_ == ChipModel.TYPE_BATH){efficacies_ = new int[apdat_.efficacyData_.Length];for(int i=0;
i<efficacies_.Length;
i++){efficacies_[i] = newModel.efficacies_[i];}
}
// Map-wide tables are rebuilt only outside loading and while updates are enabled, so a bulk load
// does not recompute once per building.
if(!apdat_.map_.loading_ && apdat_.map_.update_)
{apdat_.map_.UpdateModelTable();apdat_.frmGame_.ResetOffscreen();}
}
public int GetFrame()
{return frame_;}
/// <summary>
/// Redraw is requested only when the frame actually changes.
/// </summary>
public void SetFrame(int frame)
{if(frame_ != frame){apdat_.frmGame_.ResetOffscreen();}
frame_ = frame;}
public void BuildEnd()
{BuildEnd(false);}
/// <summary>
/// Clears the countdown, spawns a waitress for counter types, starts the guest-room check-in
/// counter, finishes every footprint chip, then refreshes map-wide data.
/// </summary>
public void BuildEnd(bool skip)
{ChipModel chipModel=GetModel();
buildWait_ = 0;
// buildWait_ is already zeroed, so a null model still ends the construction state.
if(chipModel == null){return;}
if(chipModel.type_ == ChipModel.TYPE_IN_COUNTER)
{Human waitress=new Human(Human.TYPE_WORKER,AppData.CHARA_WAITRESS);
// The inside-counter waitress stands 4 below the cell center facing right; the outside-counter one
// below stands 20 left and 8 below, facing up.
waitress.x_ = GetCenter()[0];waitress.y_ = GetCenter()[1] + 4;
waitress.dir_ = Human.DIR_RIGHT;
waitress.h_ = chipModel.height_;
waitress.ChangeState(Human.STATE_WORKSHOP);
waitress.workshop_ = this;
humans_.AddElement(waitress);
// Registered in both lists so DestructEnd can find and remove it through humans_.
apdat_.humans_.AddElement(waitress);
}
if(chipModel.type_ == ChipModel.TYPE_OUT_COUNTER)
{Human waitress=new Human(Human.TYPE_WORKER,AppData.CHARA_WAITRESS);
waitress.x_ = GetCenter()[0] - 20;waitress.y_ = GetCenter()[1] + 8;
waitress.dir_ = Human.DIR_UP;
waitress.h_ = chipModel.height_;
waitress.ChangeState(Human.STATE_WORKSHOP);
waitress.workshop_ = this;
humans_.AddElement(waitress);
apdat_.humans_.AddElement(waitress);
}
if(chipModel.type_ == ChipModel.TYPE_GUEST_ROOM){checkInOutFrame_ = 0;}
// (xi_, yi_) is the bottom-right corner: a 3x2 model at (10,5) covers x 8..10 and y 4..5.
for(int yofs=0;
yofs<chipModel.sizeHeight_;
yofs++){for(int xofs=0;
xofs<chipModel.sizeWidth_;
xofs++){int xi=xi_-xofs;
int yi=yi_-yofs;
apdat_.map_.mapchips_[yi][xi].BuildEnd(skip);}
}
if(!apdat_.map_.loading_ && apdat_.map_.update_)
{apdat_.map_.UpdateModelTable();apdat_.map_.UpdateSpringEfficacy(true);apdat_.map_.UpdateAroundCombination();apdat_.map_.UpdateMood(true);apdat_.map_.UpdateAffinity(true);apdat_.map_.UpdateRoomPopularity(true);apdat_.map_.UpdateEntranceLink(true);apdat_.frmGame_.ResetOffscreen();}
}
/// <summary>
/// Guest rooms send occupants and anyone whose home_ is this room to the exit and drop
/// reservations. Visit facilities send current visitors home. Remaining occupants are removed from
/// the world before the footprint chips are cleared.
/// </summary>
public void DestructEnd()
{ChipModel chipModel=GetModel();
if(chipModel.type_ == ChipModel.TYPE_GUEST_ROOM)
{for(int i=0;
i<humans_.Size();
i++){Human human=(Human)humans_.ElementAt(i);
human.ClearQueue();human.ClearScript();human.ReturnExit();}
humans_.RemoveAllElements();
if(reserveCustomer_ != null)
{if(apdat_.humans_.IndexOf(reserveCustomer_) != -1){reserveCustomer_.reserve_ = null;}
reserveCustomer_ = null;}
for(int i=0;
i<apdat_.humans_.Size();
i++){Human human=(Human)apdat_.humans_.ElementAt(i);
if(human.home_ == this){human.ClearQueue();human.ClearScript();human.ReturnExit();}
if(human.reserve_ == this){human.reserve_ = null;}
}
}
else{if(chipModel.Check(ChipModel.FLAG_VISIT))
{for(int j=0;
j<apdat_.humans_.Size();
j++){Human human=(Human)apdat_.humans_.ElementAt(j);
if(human.visit_ == this){human.ClearQueue();human.ClearScript();human.ReturnHome();}
}
}
}
// For guest rooms humans_ is already empty here, so this only removes occupants of other types,
// such as a counter waitress.
for(int i=0;
i<humans_.Size();
i++)
{Human chara=(Human)humans_.ElementAt(i);
apdat_.RemoveHuman(chara);}
humans_.RemoveAllElements();
for(int yofs=0;
yofs<chipModel.sizeHeight_;
yofs++)
{for(int xofs=0;
xofs<chipModel.sizeWidth_;
xofs++)
{int xi=xi_-xofs;
int yi=yi_-yofs;
MapChip mapChip=apdat_.map_.mapchips_[yi][xi];
mapChip.DestructEnd();
}
}
apdat_.map_.buildings_.RemoveElement(this);
if(!apdat_.map_.loading_ && apdat_.map_.update_)
{apdat_.map_.UpdateModelTable();apdat_.frmGame_.ResetOffscreen();}
}
public int GetUpkeep()
{return GetModel(true).upkeep_;}
public int GetDestructCost()
{return GetModel(true).removal_;}
/// <summary>
/// A null rotated model matches no flag.
/// </summary>
public bool Check(int flag)
{ChipModel model = GetModel(true);
if(model == null)
{return false;}
return model.Check(flag);}
public bool IsConstructing()
{return (buildWait_ > 0);}
/// <summary>
/// Record layout: model id (short, -1 if none), frame, name, wait values, position, then blocks
/// that depend on model flags. Deserialize reads the same order after restoring the model. model_
/// is dereferenced for those flag checks, so it must be set. Position and several counters are
/// narrowed to a signed byte or short and must fit those ranges.
/// </summary>
public void Serialize(OutputStream os)
{short id=-1;
if(model_ != null)
{id = (short)model_.id_;}
bririlin.unity.util.StreamUtil.WriteShort(os,id);
bririlin.unity.util.StreamUtil.WriteByte(os,(sbyte)frame_);
bririlin.unity.util.StreamUtil.WriteString(os,name_);
bririlin.unity.util.StreamUtil.WriteShort(os,(short)buildWait_);
bririlin.unity.util.StreamUtil.WriteShort(os,(short)buildMaxWait_);
bririlin.unity.util.StreamUtil.WriteByte(os,(sbyte)xi_);
bririlin.unity.util.StreamUtil.WriteByte(os,(sbyte)yi_);
if(model_.Check(ChipModel.FLAG_VISIT) && model_.Check(ChipModel.FLAG_BUILD_ENABLE))
{bririlin.unity.util.StreamUtil.WriteInt(os,lastVisitorId_);
bririlin.unity.util.StreamUtil.WriteByte(os,(sbyte)lastVisitorMonth_);
bririlin.unity.util.StreamUtil.WriteBoolean(os,isNameChange_);
bririlin.unity.util.StreamUtil.WriteByte(os,(sbyte)highestSatisfaction_);
bririlin.unity.util.StreamUtil.WriteInt(os,highestCharge_);
bririlin.unity.util.StreamUtil.WriteShort(os,(short)bonusMood_);}
if(model_.type_ == ChipModel.TYPE_GUEST_ROOM)
{bririlin.unity.util.StreamUtil.WriteBoolean(os,sleeping_);
bririlin.unity.util.StreamUtil.WriteByte(os,(sbyte)inviteInvestId_);
// IndexOf yields -1 when there is no reservation, which DeserializeFinal treats as none.
bririlin.unity.util.StreamUtil.WriteInt(os,apdat_.humans_.IndexOf(reserveCustomer_));}
// Occupant count is one byte, followed by each occupant's index in the global human list.
bririlin.unity.util.StreamUtil.WriteByte(os,(sbyte)humans_.Size());
for(int i=0;
i<humans_.Size();
i++)
{bririlin.unity.util.StreamUtil.WriteShort(os,(short)apdat_.humans_.IndexOf(humans_.ElementAt(i)));}
// Visit facilities add twelve month blocks, each a count byte followed by chara byte, satisfaction
// byte and money int per record, then last and this month's profit.
if(model_.Check(ChipModel.FLAG_VISIT)){for(int i=0;
i<visitorRecord_.Length;
i++)
{bririlin.unity.util.StreamUtil.WriteByte(os,(sbyte)visitorRecord_[i].Size());
for(int j=0;
j<visitorRecord_[i].Size();
j++)
{int[] data = (int[])visitorRecord_[i].ElementAt(j);
bririlin.unity.util.StreamUtil.WriteByte(os,(sbyte)data[VRECORD_CHARA]);
bririlin.unity.util.StreamUtil.WriteByte(os,(sbyte)data[VRECORD_SATISFACTION]);
bririlin.unity.util.StreamUtil.WriteInt(os,data[VRECORD_MONEY]);}
}
bririlin.unity.util.StreamUtil.WriteInt(os,lastMonthProfit_);
bririlin.unity.util.StreamUtil.WriteInt(os,thisMonthProfit_);}
}
/// <summary>
/// SetModelId runs first so the flag-dependent blocks can be read; it also bumps the model's build
/// count and generates a default name, which the stored name then replaces.
/// </summary>
public void Deserialize(InputStream stream)
{int id=bririlin.unity.util.StreamUtil.ReadShort(stream);
frame_ = bririlin.unity.util.StreamUtil.ReadByte(stream);
SetModelId(id,frame_);
name_ = bririlin.unity.util.StreamUtil.ReadString(stream);
{if (Assets.Scripts.data.MonkeyForBanhao.USEBANHAO)
{string newName=Assets.Scripts.data.MonkeyGaojiChange.GetChangeToStr(name_);
if (newName.Length>0)
{
	this.name_ = newName;
}
Assets.Scripts.data.MonkeyForBanhao.BuildNameList.Add(new string(name_.ToCharArray()));
}
}
// Version 0 saves stored the wait values as ints; later saves use shorts, matching Serialize.
if(apdat_.save_.ints[AppData.SAVEI_SAVEDATA_VERSION] == 0){buildWait_ = bririlin.unity.util.StreamUtil.ReadInt(stream);
buildMaxWait_ = bririlin.unity.util.StreamUtil.ReadInt(stream);}
else
{buildWait_ = bririlin.unity.util.StreamUtil.ReadShort(stream);
buildMaxWait_ = bririlin.unity.util.StreamUtil.ReadShort(stream);}
xi_ = bririlin.unity.util.StreamUtil.ReadByte(stream);
yi_ = bririlin.unity.util.StreamUtil.ReadByte(stream);
// Defaults for fields that are absent when the model lacks the matching flags.
isNameChange_ = false;
bonusMood_ = 0;
if(model_.Check(ChipModel.FLAG_VISIT) && model_.Check(ChipModel.FLAG_BUILD_ENABLE))
{lastVisitorId_ = bririlin.unity.util.StreamUtil.ReadInt(stream);
lastVisitorMonth_ = bririlin.unity.util.StreamUtil.ReadByte(stream);
isNameChange_ = bririlin.unity.util.StreamUtil.ReadBoolean(stream);
highestSatisfaction_ = bririlin.unity.util.StreamUtil.ReadByte(stream);
highestCharge_ = bririlin.unity.util.StreamUtil.ReadInt(stream);
bonusMood_ = bririlin.unity.util.StreamUtil.ReadShort(stream);}
sleeping_ = false;
inviteInvestId_ = -1;
deserializeReserve_ = -1;
if(model_.type_ == ChipModel.TYPE_GUEST_ROOM)
{sleeping_ = bririlin.unity.util.StreamUtil.ReadBoolean(stream);
inviteInvestId_ = bririlin.unity.util.StreamUtil.ReadByte(stream);
deserializeReserve_ = bririlin.unity.util.StreamUtil.ReadInt(stream);}
// Occupant indices are only buffered here; DeserializeFinal turns them into Human references.
int humansSize=bririlin.unity.util.StreamUtil.ReadByte(stream);
deserializeHumans_ = new int[humansSize];
for(int i=0;
i<deserializeHumans_.Length;
i++)
{deserializeHumans_[i] = bririlin.unity.util.StreamUtil.ReadShort(stream);}
// Each month gets a fresh vector, replacing whatever Init created.
if(model_.Check(ChipModel.FLAG_VISIT)){for(int i=0;
i<visitorRecord_.Length;
i++)
{visitorRecord_[i] = new Vector();
int size=bririlin.unity.util.StreamUtil.ReadByte(stream);
for(int j=0;
j<size;
j++)
{int[] data = new int[VRECORD_END];
data[VRECORD_CHARA] = bririlin.unity.util.StreamUtil.ReadByte(stream);
data[VRECORD_SATISFACTION] = bririlin.unity.util.StreamUtil.ReadByte(stream);
data[VRECORD_MONEY] = bririlin.unity.util.StreamUtil.ReadInt(stream);
visitorRecord_[i].AddElement(data);}
}
lastMonthProfit_ = bririlin.unity.util.StreamUtil.ReadInt(stream);
thisMonthProfit_ = bririlin.unity.util.StreamUtil.ReadInt(stream);}
}
/// <summary>
/// Must run after the global human list is fully loaded; an index of -1 is skipped, and any other
/// index must be valid in that list.
/// </summary>
public void DeserializeFinal()
{humans_ = new Vector();
for(int i=0;
i<deserializeHumans_.Length;
i++)
{int chara = (int)deserializeHumans_[i];
if(chara != -1)
{Human human=(Human)apdat_.humans_.ElementAt(chara);
humans_.AddElement(human);}
}
reserveCustomer_ = null;
if(deserializeReserve_ != -1){reserveCustomer_ = (Human)apdat_.humans_.ElementAt(deserializeReserve_);}
}
/// <summary>
/// Models whose seb_ is 100 or more draw from the seasonal chip resources.
/// </summary>
public ResourceManager GetResource()
{ChipModel model = GetModel();
ResourceManager res = apdat_.resChip_;
if(model.seb_ >= 100){res = apdat_.resChipSeason_;}
return res;}
public int[] GetCenter()
{int[] pos;
pos = apdat_.GetCellCenter(xi_,yi_);
return pos;}
public int[] GetCenter(int ofsX,int ofsY)
{int[] pos;
pos = apdat_.GetCellCenter(xi_,yi_,ofsX,ofsY);
return pos;}
public bool CheckEnable(){return (IsConstructing() == false);}
/// <summary>
/// Sums garden mood over a ring two cells deep around the building, each weakened by its position,
/// then adds the mood of the building on this cell and bonusMood_. For a 1x1 building the rect is
/// 5x5 and only the center cell (2,2) is skipped.
/// </summary>
public int UpdateMood()
{this.mood_ = 0;
int size=2;
int[] rect = GetAroundRect(size);
for(int yi=0;
yi<rect[3];
yi++){for(int xi=0;
xi<rect[2];
xi++)
{if(size/2<yi && yi<rect[3]-size && size/2<xi && xi<rect[2]-size){continue;}
int mxi=rect[0] + xi;int myi=rect[1] + yi;
if(!apdat_.map_.CheckLot(mxi,myi)){continue;}
if(apdat_.map_.mapchips_[myi][mxi].IsConstructing()){continue;}
ChipModel model=apdat_.map_.mapchips_[myi][mxi].GetModel();
if(model != null && model.Check(ChipModel.FLAG_GARDEN))
{
	int moodVar = model.GetMood();

	// In a 5x5 rect, (2,1) beside the center gets power 0 (full value), diagonal (1,1) gets 1
	// (half), and corner (0,0) gets 4; a garden of mood 80 contributes 80, 40 and 8 respectively.
	int power=GetMoodEffectPower(xi,yi,rect[2],rect[3]);
	if(power == 0){moodVar /= 1;}
	else if(power == 1){moodVar /= 2;}
	else if(power == 2){moodVar /= 4;}
	else if(power == 3){moodVar /= 8;}
	else if(power == 4){moodVar /= 10;}
	this.mood_ += moodVar;
}
}
}
// The building owning this cell adds its rotated model's base mood.
Building center=apdat_.map_.mapchips_[yi_][xi_].GetBuilding(true);
if(center != null)
{
	this.mood_ += center.GetModel(true).GetMood();
}
this.mood_ += bonusMood_;

// Visit facilities that tie or beat the saved best mood overwrite it, storing the name with the
// model name prefixed unless the building was renamed.
if(Check(ChipModel.FLAG_VISIT) && Check(ChipModel.FLAG_BUILD_ENABLE) && apdat_.save_.ints[AppData.SAVEI_BEST_MOOD] <= mood_)
{
	apdat_.save_.ints[AppData.SAVEI_BEST_MOOD] = mood_;
	if(isNameChange_){apdat_.save_.strs[AppData.SAVES_BEST_MOOD] = center.name_;}
	else{apdat_.save_.strs[AppData.SAVES_BEST_MOOD] = center.GetModel(true).name_ + " " + center.name_;}
}
return mood_;}
/// <summary>
/// Returns 0–4 by position in a w×h rect: the outer rows and columns get higher values, the corners
/// the highest, and cells one step inside get 0 or 1.
/// </summary>
public static int GetMoodEffectPower(int x,int y,int w,int h)
{if(y == 0 || y == (h - 1))
{if(x == 0 || x == (w - 1)){return 4;}
else if(x == 1 || x == (w - 2)){return 3;}
else{return 2;}
}
if(x == 0 || x == (w - 1))
{if(y == 1 || y == (h - 2)){return 3;}
else
{return 2;}
}
if(y == 1 || y == (h - 2))
{if(x == 1 || x == (w - 2)){return 1;}
else{return 0;}
}
if(x == 1 || x == (w - 2)){return 0;}
return 0;}
/// <summary>
/// Zeroes the bonus, adds found bath efficacies (weight × rank for each function whose target is
/// below 1000) and the affinities of satisfied combinations, clamps at zero, then floors to
/// AFFINITY_UNIT multiples capped so base + bonus stays within AFFINITY_MAX. With a unit of 10, a
/// max of 100, a base of 30 and a raw value of 57: 57/10=5, the cap is 10-3=7, and the result is
/// 50.
/// </summary>
public void UpdateAroundAffinity()
{int i;
for(i = 0;
i < customerZoneAffinity_.Length;
i++){customerZoneAffinity_[i] = 0;}
ChipModel model=GetModel(true);
if(model.type_ == ChipModel.TYPE_BATH && efficacies_ != null)
{for(int j=0;
j<efficacies_.Length;
j++)
{if(efficacies_[j] <= 0 || apdat_.efficacyData_[j].state_ == EfficacyData.STATE_UNFINDED){continue;}
EfficacyData efficacy=apdat_.efficacyData_[j];
for(int i1=0;
i1<efficacy.functions_.Length;
i1++)
{if(efficacy.functions_[i1][0] < 1000)
{
	int affinity = efficacy.functions_[i1][1] * efficacies_[j];
		customerZoneAffinity_[efficacy.functions_[i1][0]%1000] += affinity;
}
}
}
}
for(int j=0;
j<combinations_.Length;
j++)
{if(combinations_[j] <= 0){continue;}
CombinationData combination=apdat_.combinationData_[j];
for(int i1=0;
i1<combination.affinity_.Length;
i1++)
{
	customerZoneAffinity_[i1] += combination.affinity_[i1];
}}
for(i = 0;
i < customerZoneAffinity_.Length;
i++){customerZoneAffinity_[i] = (sbyte)AppData.ClampMin(customerZoneAffinity_[i],0);}
for(i = 0;
i < customerZoneAffinity_.Length;
i++)
{customerZoneAffinity_[i] = customerZoneAffinity_[i] / ChipModel.AFFINITY_UNIT;
customerZoneAffinity_[i] = AppData.ClampMax(customerZoneAffinity_[i],(ChipModel.AFFINITY_MAX/ChipModel.AFFINITY_UNIT) - (model.customerZoneAffinity_[i]/ChipModel.AFFINITY_UNIT));
customerZoneAffinity_[i] = customerZoneAffinity_[i] * ChipModel.AFFINITY_UNIT;
}}
private int[] GetAroundRect()
{return GetAroundRect(1);}
private int[] GetAroundRect(int range)
{return GetAroundRect(GetModel(),xi_,yi_,range);}
/// <summary>
/// Returns [x, y, width, height]: the footprint plus a one-cell border, grown by range-1 on each
/// side. For a structure building the footprint is instead the span of its visit-flag chips. The
/// result is a static array overwritten on every call, so callers must copy it before calling
/// again.
/// </summary>
public static int[] GetAroundRect(ChipModel model,int x,int y,int range)
{if(apdat_ == null)
{apdat_ = AppData.GetInstance();chipModels_ = apdat_.chipModels_;}
int width=model.sizeWidth_;
int height=model.sizeHeight_;
int xi=x - (width - 1);
int yi=y - (height - 1);
Building structBuilding=apdat_.map_.GetStructBuilding(x,y);
if(structBuilding != null)
{xi = yi = -1;
width = height = 0;
int[] structRect = apdat_.map_.GetStructRect(x,y);
// Finds the first visit-flag chip in row-major order within the structure rect; the loops stop as
// soon as xi is set.
for(int yii=structRect[1];
(yii <= structRect[3] && xi == -1);
yii++){for(int xii=structRect[0];
(xii <= structRect[2] && xi == -1);
xii++)
{if(apdat_.map_.mapchips_[yii][xii].Check(ChipModel.FLAG_VISIT)){xi = xii;yi = yii;}
}
}
// Width counts the visit chips in that row and height counts them in that column.
if(xi != -1)
{for(int xii=structRect[0];
xii <= structRect[2];
xii++){if(apdat_.map_.mapchips_[yi][xii].Check(ChipModel.FLAG_VISIT)){width++;}
}
for(int yii=structRect[1];
yii <= structRect[3];
yii++){if(apdat_.map_.mapchips_[yii][xi].Check(ChipModel.FLAG_VISIT)){height++;}
}
}
}
// The border cell is added only when a top-left corner was found.
if(xi != -1)
{xi--;
yi--;
width += 2;
height += 2;
}
range--;
getAroundRect_tmp[0] = xi - range;
getAroundRect_tmp[1] = yi - range;
getAroundRect_tmp[2] = width + range*2;
getAroundRect_tmp[3] = height + range*2;
return getAroundRect_tmp;}
/// <summary>
/// Walks the model's structure_ grid anchored at the bottom-right corner and returns the first map
/// chip with the given model id, or null.
/// </summary>
public MapChip SearchMapChip(int modelId)
{
for (int yofs=0; yofs < this.model_.structure_.Length; yofs++)
{
	for (int xofs=0; xofs < this.model_.structure_[yofs].Length; xofs++)
	{int xi = this.xi_ - (this.model_.structure_[yofs].Length - 1) + xofs;int yi = this.yi_ - (this.model_.structure_.Length - 1) + yofs;
		if(apdat_.map_.mapchips_[yi][xi].GetModelId() == modelId)
		{
			return apdat_.map_.mapchips_[yi][xi];
		}
}
}
return null;
}
private static int[] getAroundRect_tmp=new int[]{0,0,0,0};
/// <summary>
/// Only visit facilities record visitors. A new record is pushed to the front of the current month
/// unless the same human visited last and that month's list is non-empty; in that case the existing
/// record keeps the larger money and satisfaction, so visits paying 300 then 500 leave one record
/// of 500.
/// </summary>
public void AddVisitorRecord(Human human,int money,int satisfaction)
{if(!model_.Check(ChipModel.FLAG_VISIT)){return;}
int[] record=null;
// The month value indexes the twelve-slot array, so it must be 0–11.
int month=apdat_.save_.ints[AppData.SAVEI_MONTH];
if(lastVisitorId_ == -1 || lastVisitorId_ != human.id_ || visitorRecord_[lastVisitorMonth_].Size() == 0)
{record = new int[]{human.characterIndex_,money,satisfaction};
visitorRecord_[month].InsertElementAt(record,0);}
else
{record = (int[])visitorRecord_[lastVisitorMonth_].FirstElement();
if(record[VRECORD_MONEY] < money){record[VRECORD_MONEY] = money;}
if(record[VRECORD_SATISFACTION] < satisfaction){record[VRECORD_SATISFACTION] = satisfaction;}
}
lastVisitorId_ = human.id_;
lastVisitorMonth_ = month;
if(highestCharge_ < money){highestCharge_ = money;}
if(highestSatisfaction_ < satisfaction){highestSatisfaction_ = satisfaction;}
// Money -1 means no charge, so profit is added only for other values.
if(money != -1)
{GetModel(true).thisMonthProfit_ += money;
thisMonthProfit_ += money;}
}
public void RemoveVisitorRecord(int month)
{visitorRecord_[month].RemoveAllElements();}
public void ClearVisitorRecord()
{for(int i=0;
i<visitorRecord_.Length;
i++){visitorRecord_[i].RemoveAllElements();}
}
/// <summary>
/// Soft-caps mood in three steps, halving the excess over T, T+T/4 and T+T/2, where T is base plus
/// bonus satisfaction. With T=100 and mood 200: 200 becomes 150, then 125+12=137, and 137 stays
/// below 150.
/// </summary>
public int GetMoodSatisfaction()
{ChipModel model=GetModel(true);
int satisfaction=mood_;
int threshold=model.satisfaction_ + model.bonusSatisfaction_;
if(threshold < satisfaction){satisfaction = threshold + (satisfaction - threshold)/2;}
threshold += (model.satisfaction_ + model.bonusSatisfaction_)/4;
if(threshold < satisfaction){satisfaction = threshold + (satisfaction - threshold)/2;}
threshold += (model.satisfaction_ + model.bonusSatisfaction_)/4;
if(threshold < satisfaction){satisfaction = threshold + (satisfaction - threshold)/2;}
return satisfaction;}
/// <summary>
/// Applies the same three-step halving to mood×20 against earnings, then rounds down to a multiple
/// of MONEY_MINIMUM_FIG. With earnings 1000 and mood 100: 2000 becomes 1500, then 1375, which stays
/// below 1500.
/// </summary>
public int GetMoodCharge()
{ChipModel model=GetModel(true);
int scale=20;
int charge=mood_ * scale;
int threshold=model.earnings_ + model.bonusEarnings_;
if(threshold < charge){charge = threshold + (charge - threshold)/2;}
threshold += (model.earnings_ + model.bonusEarnings_)/4;
if(threshold < charge){charge = threshold + (charge - threshold)/2;}
threshold += (model.earnings_ + model.bonusEarnings_)/4;
if(threshold < charge){charge = threshold + (charge - threshold)/2;}
charge = (charge / AppData.MONEY_MINIMUM_FIG) * AppData.MONEY_MINIMUM_FIG;
return charge;}
public void SetFukidashi(int id,int time)
{SetFukidashi(id,time,false);}
/// <summary>
/// Expired channels are reset to -1 first so a new id can replace them; CheckFukidashiPriority
/// decides whether the id replaces the current one, and draw selects the channel.
/// </summary>
public void SetFukidashi(int id,int time,bool draw)
{if(drawFukidashiTime_ >= drawFukidashiTimeMax_){drawFukidashiNo_ = -1;}
if(fukidashiTime_ >= fukidashiTimeMax_){fukidashiNo_ = -1;}
if(draw)
{if(apdat_.CheckFukidashiPriority(id,(int)drawFukidashiNo_))
{drawFukidashiNo_ = id;
drawFukidashiTimeMax_ = time;
drawFukidashiTime_ = 0;}
}
else
{if(apdat_.CheckFukidashiPriority(id,(int)fukidashiNo_))
{fukidashiNo_ = id;
fukidashiTimeMax_ = time;
fukidashiTime_ = 0;}
}}
/// <summary>
/// Percent bonus by affinity rank: rank 0 gives 0, rank 1 gives 50, rank 2 gives 100, then +5 per
/// rank up to index 10 (140).
/// </summary>
internal int[] RATIO=new int[]{0,50,100,105,110,115,120,125,130,135,140};
public int GetAffinityBonus(int customerZone)
{return RATIO[AppData.ClampMax(GetAffinityRank(customerZone),RATIO.Length - 1)];}
/// <summary>
/// Rank is base plus bonus affinity, capped at AFFINITY_MAX, divided by AFFINITY_UNIT.
/// </summary>
public int GetAffinityRank(int customerZone)
{int affinity=AppData.ClampMax(GetModel(true).customerZoneAffinity_[customerZone] + customerZoneAffinity_[customerZone],(int)ChipModel.AFFINITY_MAX);
return affinity / ChipModel.AFFINITY_UNIT;}
/// <summary>
/// Popularity per zone is mood scaled by the affinity bonus percent; mood 60 at rank 3 (105) gives
/// 63, and negative results become 1.
/// </summary>
public void UpdatePopularity()
{ChipModel model=GetModel(true);
for(int i=0;
i<popularity_.Length;
i++)
{int moodVar=mood_ * GetAffinityBonus(i) / 100;
if(moodVar < 0){moodVar = 1;}
popularity_[i] = moodVar;}
}
/// <summary>
/// Column indices of the rows returned by GetAroundBuildings.
/// </summary>
public static int AROUND_BUILDING=0;
public static int AROUND_DISTANCE=1;
public static int AROUND_END=2;
/// <summary>
/// Collects buildings of every interest-facility model, with bath models replaced by the bathhouse
/// chip model in their structure, keeps those reachable within distance on the route map, and
/// returns one row per distinct building: its index in buildings_ and the step count.
/// </summary>
public int[][] GetAroundBuildings(int distance,bool excludeOwn)
{int[][][] routeMap=apdat_.map_.GetRouteMapDFS(xi_,yi_,distance,null,true);
Vector buildings=new Vector();
for(int i=0;
i<data.Character.interestsFacilitys_.Length;
i++)
{ChipModel model=apdat_.chipModels_[data.Character.interestsFacilitys_[i]];
if(model.type_ == ChipModel.TYPE_BATH)
{bool found=false;
for(int yofs=0;
!found && yofs<model.structure_.Length;
yofs++){for(int xofs=0;
!found && xofs<model.structure_[yofs].Length;
xofs++)
{if(apdat_.chipModels_[model.structure_[yofs][xofs]].type_ == ChipModel.TYPE_BATHHOUSE)
{model = apdat_.chipModels_[model.structure_[yofs][xofs]];
found = true;}
}
}
}
for(int j=0;
j<apdat_.map_.modelTable_[model.id_].Size();
j++)
{Building building=(Building)apdat_.map_.modelTable_[model.id_].ElementAt(j);
if(!excludeOwn || this != building){buildings.AddElement(building);}
}
}
MapChip[] connectedMapChips=apdat_.AdjustLinkedBuildings(apdat_.BuildingVectorToArray(buildings),routeMap,false);
Vector retBuildings=new Vector();
Vector buildingDists=new Vector();
for(int i=0;
i<connectedMapChips.Length;
i++)
{MapChip mapChip=connectedMapChips[i];
Building building=mapChip.GetBuilding(true);
bool overlap=true;
// overlap stays true only when the building is not already in retBuildings, so each building
// appears once, at its first reachable chip.
for(int j=retBuildings.Size() - 1;
(j >= 0 && overlap == true);
j--){if(retBuildings.ElementAt(j) == building){overlap = false;}
}
if(overlap)
{retBuildings.AddElement(building);
buildingDists.AddElement(new JInteger(apdat_.GetNearNeighborNode(routeMap,mapChip.xi_,mapChip.yi_)[AppData.NODE_COST] / Map.ONE_STEP_COST));}
}
int[][] buildingAndDist=JTool.MakeArray<int[][]>(new int[]{retBuildings.Size(),AROUND_END});
for(int i=0;
i<buildingAndDist.Length;
i++)
{buildingAndDist[i][AROUND_BUILDING] = apdat_.map_.buildings_.IndexOf(retBuildings.ElementAt(i));
buildingAndDist[i][AROUND_DISTANCE] = ((JInteger)buildingDists.ElementAt(i)).IntValue();}
return buildingAndDist;}
/// <summary>
/// Rebuilds the reachable rooms, shops, bathhouses by gender, gates and appear points, with step
/// distances from the nearest route node divided by ONE_STEP_COST; appear points use the wild route
/// map instead of the town one.
/// </summary>
public void UpdateEntrancies()
{updateEntranceReserved_ = false;
int[][][] townRouteMap=apdat_.map_.GetRouteMapDFS(xi_,yi_,true);
linkRooms_ = apdat_.AdjustLinkedBuildings(apdat_.map_.GetTypeMapChips(ChipModel.TYPE_GUEST_ROOM),townRouteMap,false);
linkRoomsDist_ = new int[linkRooms_.Length];
for(int i=0;
i<linkRooms_.Length;
i++){linkRoomsDist_[i] = apdat_.GetNearNeighborNode(townRouteMap,linkRooms_[i].xi_,linkRooms_[i].yi_)[AppData.NODE_COST] / Map.ONE_STEP_COST;}
linkShops_ = apdat_.AdjustLinkedBuildings(apdat_.map_.GetTypeMapChips(ChipModel.TYPE_SHOP),townRouteMap,false);
Vector maleBasths=new Vector();
Vector femaleBasths=new Vector();
MapChip[] mapChips=apdat_.AdjustLinkedBuildings(apdat_.map_.GetTypeMapChips(ChipModel.TYPE_BATHHOUSE),townRouteMap,false);
for(int i=0;
i<mapChips.Length;
i++)
{ChipModel bathModel=mapChips[i].GetModel();
// Bathhouses not marked male are treated as female.
if(bathModel.data_[ChipModel.DATA_BATHHOUSE_GENDER] == data.Character.GENDER_MALE){maleBasths.AddElement(mapChips[i]);}
else{femaleBasths.AddElement(mapChips[i]);}
}
linkMBathhouse_ = apdat_.MapChipVectorToArray(maleBasths);
linkFBathhouse_ = apdat_.MapChipVectorToArray(femaleBasths);
linkGates_ = apdat_.AdjustLinkedBuildings(apdat_.map_.GetTypeMapChips(ChipModel.TYPE_GATE),townRouteMap,false);
linkGateDist_ = new int[linkGates_.Length];
for(int i=0;
i<linkGateDist_.Length;
i++){linkGateDist_[i] = apdat_.GetNearNeighborNode(townRouteMap,linkGates_[i].xi_,linkGates_[i].yi_)[AppData.NODE_COST] / Map.ONE_STEP_COST;}
int[][][] wildRouteMap=apdat_.map_.GetRouteMapDFS(xi_,yi_,false);
int[][][] appearPoints=apdat_.map_.appearPoints_;
Vector appearChips=new Vector();
for(int i=0;
i<appearPoints.Length;
i++){for(int j=0;
j<appearPoints[i].Length;
j++)
{int xii=appearPoints[i][j][0];int yii=appearPoints[i][j][1];
appearChips.AddElement(apdat_.map_.mapchips_[yii][xii]);}
}
linkAppears_ = apdat_.AdjustLinkedMapChip(apdat_.MapChipVectorToArray(appearChips),wildRouteMap,false);
linkAppearsDist_ = new int[linkAppears_.Length];
for(int i=0;
i<linkAppears_.Length;
i++){linkAppearsDist_[i] = apdat_.GetNearNeighborNode(wildRouteMap,linkAppears_[i].xi_,linkAppears_[i].yi_)[AppData.NODE_COST] / Map.ONE_STEP_COST;}
}
/// <summary>
/// Resets ranks to the model base, then for each found efficacy (or any efficacy with around-find
/// enabled when aroundFind is set) greedily spends nearby facility counts to add ranks up to
/// RANK_MAX. If around_ needs 2 of a model and 5 are nearby, two ranks are added and 1 is left.
/// Returns true if an unfound efficacy was discovered this way.
/// </summary>
public bool UpdateSpringEfficacy(bool aroundFind)
{ChipModel model=GetModel(true);
bool found = false;
if(efficacies_ == null){efficacies_ = new int[apdat_.efficacyData_.Length];}
int i;
for(i = 0;
i<efficacies_.Length;
i++){efficacies_[i] = model.efficacies_[i];}
int[] aroundChips=GetAroundChips(2,true);
if(updateSpringEfficacy_tmp == null){updateSpringEfficacy_tmp = new int[apdat_.chipModels_.Length];}
for(i = 0;
i<apdat_.efficacyData_.Length;
i++)
{EfficacyData efficacy=apdat_.efficacyData_[i];
if(efficacy.state_ != EfficacyData.STATE_FINDED && (efficacy.Check(EfficacyData.FLAG_AROUND_FIND) == false || aroundFind == false)){continue;}
if(efficacy.around_.Length == 0){continue;}
// Each efficacy starts from the full counts, since the consumption below only affects the scratch
// copy.
JSystem.Arraycopy(aroundChips,0,updateSpringEfficacy_tmp,0,aroundChips.Length);
int[] detection=updateSpringEfficacy_tmp;
int rank=0;
while(efficacies_[i] < EfficacyData.RANK_MAX)
{bool enable = true;
for(int j=0;
j<efficacy.around_.Length && enable != false;
j++)
{int necessary=efficacy.around_[j][1];
if(detection[efficacy.around_[j][0]] < necessary){enable = false;}
}
if(!enable){break;}
for(int j=0;
j<efficacy.around_.Length && enable != false;
j++)
{int necessary=efficacy.around_[j][1];
detection[efficacy.around_[j][0]] -= necessary;
}
efficacies_[i]++;
rank++;
}
if(rank > 0 && efficacy.state_ == EfficacyData.STATE_UNFINDED && efficacy.Check(EfficacyData.FLAG_AROUND_FIND))
{if(aroundFind)
{apdat_.SetFindEfficacy(i,true);
found = true;}
}
}
int totalRank = 0;
for(int i1=0;i1<this.efficacies_.Length;i1++)
{
	totalRank += this.efficacies_[i1];
}
// A tying or higher total rank overwrites the saved best, with the name built the same way as for
// best mood.
if(apdat_.save_.ints[AppData.SAVEI_BEST_EFFICACY]<=totalRank)
{
	apdat_.save_.ints[AppData.SAVEI_BEST_EFFICACY] = totalRank;
	apdat_.save_.strs[AppData.SAVES_BEST_EFFICACY] = (isNameChange_ ? name_ : (model.name_ + " " + name_));
}
return found;}
private int[] updateCombinations_tmp;
/// <summary>
/// Clears and recomputes combination flags for visit facilities. A combination applies when this
/// model is in facilities_, or when it is mutual and this model is listed among aroundFacility_, in
/// which case its own slot is swapped for facilities_[0]. Each match also increments the map-wide
/// count.
/// </summary>
public void UpdateCombinations()
{ChipModel model=GetModel(true);
if(!Check(ChipModel.FLAG_VISIT) || !Check(ChipModel.FLAG_BUILD_ENABLE)){return;}
if(combinations_ == null){combinations_ = new sbyte[apdat_.combinationData_.Length];}
int i;
for(i = 0;
i<combinations_.Length;
i++){combinations_[i] = 0;}
// Without excludeDouble, a multi-chip building is counted once per chip in the ring.
int[] aroundChips=GetAroundChips(2);
if(updateCombinations_tmp == null){updateCombinations_tmp = new int[aroundChips.Length];}
for(i = 0;
i<apdat_.combinationData_.Length;
i++)
{CombinationData combination=apdat_.combinationData_[i];
bool doubly = false;
if(AppData.SearchInteger(combination.facilities_,model.id_) == -1)
{if(combination.Check(CombinationData.FLAG_MUTUAL))
{for(int j=0;
j<combination.aroundFacility_.Length;
j++){if(combination.aroundFacility_[j] == model.id_){doubly = true;}
}
}
if(!doubly){continue;}
}
bool enable = true;
for(int j=0;
j<combination.aroundFacility_.Length;
j++)
{int modelID=combination.aroundFacility_[j];
if(modelID == model.id_)
{if(doubly){modelID = combination.facilities_[0];}
}
if(aroundChips[modelID] == 0){enable = false;}
}
if(!enable){continue;}
enable = true;
// The second pass decrements a copy, so a model listed twice in aroundFacility_ needs two
// instances nearby.
JSystem.Arraycopy(aroundChips,0,updateCombinations_tmp,0,aroundChips.Length);
for(int j=0;
j<combination.aroundFacility_.Length;
j++)
{int modelID=combination.aroundFacility_[j];
if(modelID == model.id_)
{if(doubly){modelID = combination.facilities_[0];}
}
if(updateCombinations_tmp[modelID] == 0){enable = false;}
updateCombinations_tmp[modelID]--;}
if(enable)
{combinations_[i] = 1;
apdat_.map_.combinations_[i]++;}
}
}
/// <summary>
/// A building under construction reports zero height.
/// </summary>
public int GetHeight()
{if(this.IsConstructing()){return 0;}
return GetModel().height_;}
public int GetBonusEarnings()
{return bonusCharge_ + this.GetModel(true).bonusEarnings_ + this.GetMoodCharge();
}
public int GetBonusSatisfaction()
{return bonusSatisfaction_ + this.GetModel(true).bonusSatisfaction_ + this.GetMoodSatisfaction();
}
public int GetTotalEarnings()
{return this.GetModel(true).earnings_ + this.GetBonusEarnings();
}
public int GetTotalSatisfaction()
{return this.GetModel(true).satisfaction_ + this.GetBonusSatisfaction();
}
private int[] getAroundChips_tmp;
public int[] GetAroundChips()
{return GetAroundChips(1);
}
public int[] GetAroundChips(int range)
{return GetAroundChips(range,false);}
/// <summary>
/// Counts chip models in the ring around the building (inner cells are skipped as in UpdateMood),
/// plus the owning building's model when it differs from the chip's own. excludeDouble counts each
/// building only once. Returns a per-instance buffer indexed by model id, overwritten on each call.
/// </summary>
public int[] GetAroundChips(int range,bool excludeDouble)
{if(getAroundChips_tmp == null){getAroundChips_tmp = new int[apdat_.chipModels_.Length];}
int i;
for(i = 0;
i<getAroundChips_tmp.Length;
i++){getAroundChips_tmp[i] = 0;}
int[] rect=GetAroundRect(range);
Vector doubly=null;
if(excludeDouble){doubly = new Vector();}
for(int yi=0;
yi<rect[3];
yi++){for(int xi=0;
xi<rect[2];
xi++)
{if(range/2<yi && yi<rect[3]-range && range/2<xi && xi<rect[2]-range){continue;}
int mxi=rect[0] + xi;int myi=rect[1] + yi;
if(!apdat_.map_.CheckLot(mxi,myi)){continue;}
if(apdat_.map_.mapchips_[myi][mxi].IsConstructing()){continue;}
MapChip mapChip=apdat_.map_.mapchips_[myi][mxi];
ChipModel model=mapChip.GetModel();
if(model != null)
{bool count=true;
Building building=mapChip.GetBuilding();
if(excludeDouble)
{if(doubly.IndexOf(building) != -1){count = false;}
else{doubly.AddElement(building);}
}
if(count){getAroundChips_tmp[model.id_]++;}
}
// Part chips of a larger building also count that building's model.
Building centerBuilding=mapChip.GetBuilding(true);
if(centerBuilding != null && centerBuilding.GetModel() != model)
{bool count=true;
if(excludeDouble)
{if(doubly.IndexOf(centerBuilding) != -1){count = false;}
else{doubly.AddElement(centerBuilding);}
}
if(count){getAroundChips_tmp[centerBuilding.GetModel().id_]++;}
}
}
}
return getAroundChips_tmp;}
/// <summary>
/// Total records across all twelve months.
/// </summary>
public int GetVisitorRecordNum()
{int num=0;
for(int i=0;
i<visitorRecord_.Length;
i++)
{if(visitorRecord_[i] != null){num += visitorRecord_[i].Size();}
}
return num;}
}
}
