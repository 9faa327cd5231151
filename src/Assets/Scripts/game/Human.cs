namespace game{using java.io;using java.lang;using java.util;using data;using bririlin.unity.util;using main;public class Human
{private static AppData apdat_;
private static int nextId_=0;
public static int TYPE_CUSTOMER=0;
public static int TYPE_WORKER=1;
public static int STATE_NORMAL=0;
public static int STATE_VISIT=1;
public static int STATE_HOME=2;
public static int STATE_SLEEP=3;
public static int STATE_WORKSHOP=4;
public static int FLAG_ENTRANCE=1;
public static int FLAG_EXIT=2;
public static int FLAG_CHECKOUT=4;
public static int FLAG_RUN=8;
public static int FLAG_BATHROBE=16;
public static int FLAG_NUDE=32;
public static int DIR_UP=0;
public static int DIR_RIGHT=1;
public static int DIR_DOWN=2;
public static int DIR_LEFT=3;
public static int QUEUETYPE_LOBBY_IN=0;
public static int ACTREC_NAME=0;
public static int ACTREC_INTARY=1;
public static int ACTRECINT_MONEY=0;
public static int ACTRECINT_SATISFACTION=1;
private static int CMD_MOVE=0;
private static int CMD_REMOVE=1;
private static int CMD_VISIT=2;
private static int CMD_HOME=3;
private static int CMD_CHECKIN=4;
private static int[] WALK_SEB={AppData.RESBODY_WALK_U,AppData.RESBODY_WALK_R,AppData.RESBODY_WALK_D,AppData.RESBODY_WALK_L};
public int id_;
public int type_;
public int characterIndex_;
public int state_;
public int flag_;
public float x_;
public float y_;
public int h_;
public int dir_;
public Building home_;
public Building reserve_;
public Building visit_;
public Building workshop_;
public Human groupParent_;
public int[] groupChara_=new int[0];
public int lodgingDays_;
public int lodgingDaysMax_;
public int money_;
public int satisfaction_;
public int satisfactionFace_;
public int addSatisfactionValue_;
public int estimation_;
public int estimationMax_;
public int[] interests_;
public int inviteInvest_=-1;
public int returnTime_;
public int bedtime_;
public int wakeupTime_;
public int visitTime_;
public int visitWait_;
public int queueType_;
public int queueXi_=-1;
public int queueYi_=-1;
public int queueIndex_=-1;
public int queueDirection_;
public int visitorEvent_;
public Vector actionRecord_=new Vector();
public Vector scripts_=new Vector();
public int paintNum_;
public int[][] paintInfo_=new int[][]{new int[AppData.GOBJP_END],new int[AppData.GOBJP_END],new int[AppData.GOBJP_END]};
public int checkInFrame_=int.MaxValue;
private int[] deserializeLinks_;
public Human()
{if(apdat_ == null){apdat_ = AppData.GetInstance();}
}
public Human(int type,int chara) : this()
{id_ = nextId_++;
type_ = type;
characterIndex_ = chara;
Character c=GetCharacter();
money_ = c.money_;
estimation_ = c.estimation_;
estimationMax_ = c.GetEstimationMax();
groupChara_ = c.group_;
interests_ = new int[Character.interestsFacilitys_.Length];
for(int i=0;i<interests_.Length && i<c.interests_.Length;i++){interests_[i] = c.interests_[i];}
if(c.visitorEventType_ != -1){visitorEvent_ = 1 << c.visitorEventType_;}
}
public Character GetCharacter()
{return apdat_.characters_[characterIndex_];}
public void ChangeState(int state)
{state_ = state;
visitTime_ = 0;
}
public bool Visible()
{return state_ != STATE_HOME && state_ != STATE_SLEEP;}
public bool VisitorEventCheck(int bits)
{return (visitorEvent_ & bits) != 0;}
public bool CheckSleepTime(int time)
{if(time < 12 * 60 * 60){time += 24 * 60 * 60;}
return bedtime_ <= time && time < wakeupTime_ + 24 * 60 * 60;}
public int[] GetBoundingRect()
{return new int[]{(int)x_ - 8,(int)y_ - 28 - h_,16,28};}
public void AddCommandMove(int[] pos,int wait)
{scripts_.AddElement(new int[]{CMD_MOVE,pos[0],pos[1],wait});}
public void AddCommandMoveStep(int x,int y,int wait,bool vertical)
{if(vertical){scripts_.AddElement(new int[]{CMD_MOVE,(int)x_,y,0});}
else{scripts_.AddElement(new int[]{CMD_MOVE,x,(int)y_,0});}
scripts_.AddElement(new int[]{CMD_MOVE,x,y,wait});}
public void AddCommandRemove()
{scripts_.AddElement(new int[]{CMD_REMOVE});}
public void ClearScript()
{scripts_.RemoveAllElements();}
public void ClearQueue()
{if(queueXi_ == -1){return;}
for(int i=0;i<apdat_.humans_.Size();i++)
{Human human=(Human)apdat_.humans_.ElementAt(i);
if(human != this && human.queueXi_ == queueXi_ && human.queueYi_ == queueYi_ && human.queueIndex_ > queueIndex_){human.queueIndex_--;}
}
queueXi_ = -1;queueYi_ = -1;queueIndex_ = -1;}
public void SetQueue(int type,int xi,int yi,int index)
{if(index == -1){index = apdat_.GetLastQueueIndex(xi,yi,type_,this) + 1;}
queueType_ = type;queueXi_ = xi;queueYi_ = yi;queueIndex_ = index;
if(!MoveTo(xi,yi)){CheckIn();return;}
scripts_.AddElement(new int[]{CMD_CHECKIN});}
public void ReturnHome()
{visit_ = null;
flag_ &= ~FLAG_NUDE;
ChangeState(STATE_NORMAL);
if(home_ == null){ReturnExit();return;}
MoveTo(home_.xi_,home_.yi_);
scripts_.AddElement(new int[]{CMD_HOME});}
public void ReturnExit()
{flag_ |= FLAG_EXIT;
visit_ = null;
flag_ &= ~(FLAG_NUDE | FLAG_BATHROBE);
ChangeState(STATE_NORMAL);
if(home_ != null){home_.humans_.RemoveElement(this);home_ = null;}
if(reserve_ != null && reserve_.reserveCustomer_ == this){reserve_.reserveCustomer_ = null;}
int[] p=apdat_.map_.appearPoints_[0][0];
MoveTo(p[0],p[1]);
AddCommandRemove();}
private bool MoveTo(int xi,int yi)
{int[] loc=apdat_.GetCellLocation((int)x_,(int)y_);
int sx=loc[0];
int sy=loc[1];
if(!apdat_.map_.CheckDataRange(sx,sy) || !apdat_.map_.CheckDataRange(xi,yi)){return false;}
int[][][] nodeMap=apdat_.map_.GetRouteMap(sx,sy,xi,yi,true);
int[] node=nodeMap[yi][xi];
if(node[AppData.NODE_COST] == int.MaxValue){node = apdat_.GetNearNeighborNode(nodeMap,xi,yi);
if(node == null){return false;}
}
Vector route=new Vector();
while(node[AppData.NODE_FROM_X] != -1)
{route.InsertElementAt(new int[]{node[AppData.NODE_X],node[AppData.NODE_Y]},0);
node = nodeMap[node[AppData.NODE_FROM_Y]][node[AppData.NODE_FROM_X]];}
for(int i=0;i<route.Size();i++)
{int[] cell=(int[])route.ElementAt(i);
AddCommandMove(apdat_.GetCellCenter(cell[0],cell[1]),0);}
AddCommandMove(apdat_.GetCellCenter(xi,yi),0);
return true;}
private void CheckIn()
{ClearQueue();
Building room=reserve_;
if(room == null || room.humans_.Size() > 0)
{room = null;
Building[] rooms=apdat_.map_.GetTypeMapChips(ChipModel.TYPE_GUEST_ROOM);
for(int i=0;i<rooms.Length && room == null;i++)
{if(rooms[i].humans_.Size() == 0 && rooms[i].CheckEnable() && (rooms[i].reserveCustomer_ == null || rooms[i].reserveCustomer_ == this)){room = rooms[i];}
}
}
if(room == null){ReturnExit();return;}
if(reserve_ != null && reserve_.reserveCustomer_ == this){reserve_.reserveCustomer_ = null;}
reserve_ = null;
home_ = room;
room.humans_.AddElement(this);
room.checkInOutFrame_ = 0;
checkInFrame_ = 0;
lodgingDays_ = 0;
GetCharacter().lodgingCount_++;
Pay(room);
flag_ |= FLAG_BATHROBE;
ReturnHome();}
private void Pay(Building building)
{Character c=GetCharacter();
int money=AppData.ClampMax(building.GetTotalEarnings(),money_);
int satisfaction=building.GetTotalSatisfaction() * building.GetAffinityBonus(c.customerZone_) / 100;
money_ -= money;
apdat_.AddMoney(money);
satisfaction_ += satisfaction;
addSatisfactionValue_ = satisfaction;
satisfactionFace_ = AppData.Clamp(satisfaction_ * 3 / AppData.ClampMin(c.GetSatisfactionMax(),1),0,2);
building.AddVisitorRecord(this,money,satisfaction);
actionRecord_.AddElement(new object[]{building.name_,new int[]{money,satisfaction}});
for(int i=0;i<apdat_.guideBookData_.Length;i++)
{GuideBookData book=apdat_.guideBookData_[i];
if(book.entry_ && building.Check(ChipModel.FLAG_VISIT)){book.VotePoints(characterIndex_,building,satisfaction * c.guideVotingRatio_[i] / 100);}
}
}
private void CheckOut()
{Character c=GetCharacter();
flag_ |= FLAG_CHECKOUT;
int max=c.GetSatisfactionMax();
if(satisfaction_ >= max){c.estimation_ += 2;}
else if(satisfaction_ * 2 >= max){c.estimation_++;}
if(c.estimation_ >= c.GetEstimationMax())
{c.estimation_ = 0;
apdat_.AttainEstimation(this);}
estimation_ = c.estimation_;
ReturnExit();}
private bool Visit()
{Character c=GetCharacter();
Vector list=new Vector();
for(int i=0;i<apdat_.map_.buildings_.Size();i++)
{Building building=(Building)apdat_.map_.buildings_.ElementAt(i);
if(!building.CheckEnable()){continue;}
ChipModel model=building.GetModel(true);
int l=Character.modelToInterestTable_[model.id_];
if(l == -1 || interests_[l] <= 0){continue;}
if(model.type_ == ChipModel.TYPE_BATH && (model.data_[ChipModel.DATA_BATH_GENDER] != c.gender_ || apdat_.map_.GetBathVisitorNum(building.xi_,building.yi_,this) >= model.data_[ChipModel.DATA_BATH_CAPACITY])){continue;}
if(model.type_ == ChipModel.TYPE_BATHHOUSE && model.data_[ChipModel.DATA_BATHHOUSE_GENDER] != c.gender_){continue;}
list.AddElement(building);}
if(list.Size() == 0){return false;}
Building target=(Building)list.ElementAt(AppData.Random(list.Size()));
if(!MoveTo(target.xi_,target.yi_)){return false;}
interests_[Character.modelToInterestTable_[target.GetModel(true).id_]]--;
visit_ = target;
scripts_.AddElement(new int[]{CMD_VISIT});
ChangeState(STATE_NORMAL);
return true;}
public void Control(int time)
{if(time == -1){time = apdat_.GetTime();}
visitTime_++;
if(type_ != TYPE_CUSTOMER || scripts_.Size() > 0 || BitUtil.Check(flag_,FLAG_EXIT)){return;}
if(state_ == STATE_VISIT)
{if(--visitWait_ <= 0){Pay(visit_);ReturnHome();}
return;}
if(state_ == STATE_SLEEP)
{if(!CheckSleepTime(time)){home_.sleeping_ = false;ChangeState(STATE_HOME);}
return;}
if(home_ == null){if(lodgingDaysMax_ > 0 || BitUtil.Check(flag_,FLAG_ENTRANCE)){ReturnExit();}
return;}
if(lodgingDays_ >= lodgingDaysMax_ && time >= returnTime_){CheckOut();return;}
if(state_ == STATE_HOME && visitTime_ >= 40 && !CheckSleepTime(time) && !Visit()){visitTime_ = 0;}
}
public void Paint()
{int[] p=paintInfo_[0];
int[] cell=apdat_.GetCellLocation((int)x_,(int)y_);
paintNum_ = Visible() ? 1 : 0;
p[AppData.GOBJP_TYPE] = 1;
p[AppData.GOBJP_ID] = apdat_.humans_.IndexOf(this);
p[AppData.GOBJP_DEPTH] = (int)(y_ * 2);
p[AppData.GOBJP_SEB] = state_ == STATE_VISIT && visit_ != null && visit_.GetModel(true).type_ == ChipModel.TYPE_BATH ? AppData.RESBODY_BATH : scripts_.Size() > 0 ? WALK_SEB[dir_] : AppData.RESBODY_STAND_D;
p[AppData.GOBJP_FRAME] = scripts_.Size() > 0 ? visitTime_ % apdat_.resBody_.seb[p[AppData.GOBJP_SEB]].GetMaxFrame() : 0;
p[AppData.GOBJP_X] = (int)x_;
p[AppData.GOBJP_Y] = (int)y_ - h_;
p[AppData.GOBJP_DARK] = apdat_.CheckNightTime() && apdat_.map_.CheckDataRange(cell[0],cell[1]) && !apdat_.map_.mapchips_[cell[1]][cell[0]].Check(ChipModel.FLAG_LIGHT) ? 1 : 0;
p[AppData.GOBJP_LAYER] = -1;
if(paintNum_ > 0 && addSatisfactionValue_ != 0){PaintOver(6,0);}
if(checkInFrame_ < 30){checkInFrame_++;
if(paintNum_ > 0){PaintOver(9,checkInFrame_);}
}
}
private void PaintOver(int type,int frame)
{int[] p=paintInfo_[paintNum_++];
System.Array.Copy(paintInfo_[0],p,p.Length);
p[AppData.GOBJP_TYPE] = type;
p[AppData.GOBJP_FRAME] = frame;
p[AppData.GOBJP_Y] = GetBoundingRect()[1];}
public void Update(int speed)
{Execute(speed);
Paint();}
private void Execute(int speed)
{if(speed == -1){speed = BitUtil.Check(flag_,FLAG_RUN) ? 2 : 1;}
if(scripts_.Size() == 0){addSatisfactionValue_ = 0;return;}
int[] cmd=(int[])scripts_.FirstElement();
if(cmd[0] == CMD_MOVE)
{float dx=cmd[1] - x_;
float dy=cmd[2] - y_;
if(dx > 0){dir_ = dy > 0 ? DIR_DOWN : DIR_RIGHT;}
else{dir_ = dy > 0 ? DIR_LEFT : DIR_UP;}
float len=(float)System.Math.Sqrt(dx * dx + dy * dy);
if(len > speed){x_ += dx * speed / len;y_ += dy * speed / len;return;}
x_ = cmd[1];y_ = cmd[2];
if(cmd[3] > 0){cmd[3]--;return;}
}
scripts_.RemoveElementAt(0);
if(cmd[0] == CMD_REMOVE){apdat_.RemoveHuman(this);}
else if(cmd[0] == CMD_CHECKIN){CheckIn();}
else if(cmd[0] == CMD_HOME){ChangeState(STATE_HOME);}
else if(cmd[0] == CMD_VISIT && visit_ != null)
{ChangeState(STATE_VISIT);
visitWait_ = AppData.ClampMin(visit_.GetModel(true).useTime_,1);
if(visit_.GetModel(true).type_ == ChipModel.TYPE_BATH){flag_ |= FLAG_NUDE;}
}
}
private static void WriteLink(OutputStream os,Building building)
{StreamUtil.WriteInt(os,building == null ? -1 : building.yi_ * 1000 + building.xi_);}
public void Serialize(OutputStream os)
{int[] ints=new int[]{id_,type_,characterIndex_,state_,flag_,(int)x_,(int)y_,h_,dir_,lodgingDays_,lodgingDaysMax_,money_,satisfaction_,satisfactionFace_,estimation_,estimationMax_,inviteInvest_,returnTime_,bedtime_,wakeupTime_,visitTime_,visitWait_,queueType_,queueXi_,queueYi_,queueIndex_,queueDirection_,visitorEvent_,apdat_.humans_.IndexOf(groupParent_)};
StreamUtil.WriteInt(os,ints.Length);
for(int i=0;i<ints.Length;i++){StreamUtil.WriteInt(os,ints[i]);}
WriteLink(os,home_);WriteLink(os,reserve_);WriteLink(os,visit_);WriteLink(os,workshop_);
StreamUtil.WriteInt(os,interests_.Length);
for(int i=0;i<interests_.Length;i++){StreamUtil.WriteInt(os,interests_[i]);}
StreamUtil.WriteInt(os,actionRecord_.Size());
for(int i=0;i<actionRecord_.Size();i++)
{object[] rec=(object[])actionRecord_.ElementAt(i);
int[] intAry=(int[])rec[ACTREC_INTARY];
StreamUtil.WriteString(os,(string)rec[ACTREC_NAME]);
StreamUtil.WriteInt(os,intAry[ACTRECINT_MONEY]);
StreamUtil.WriteInt(os,intAry[ACTRECINT_SATISFACTION]);}
apdat_.SerializeScripts(os,scripts_);}
public void Deserialize(InputStream stream)
{int[] ints=new int[StreamUtil.ReadInt(stream)];
for(int i=0;i<ints.Length;i++){ints[i] = StreamUtil.ReadInt(stream);}
int n=0;
id_ = ints[n++];type_ = ints[n++];characterIndex_ = ints[n++];state_ = ints[n++];flag_ = ints[n++];x_ = ints[n++];y_ = ints[n++];h_ = ints[n++];dir_ = ints[n++];
lodgingDays_ = ints[n++];lodgingDaysMax_ = ints[n++];money_ = ints[n++];satisfaction_ = ints[n++];satisfactionFace_ = ints[n++];estimation_ = ints[n++];estimationMax_ = ints[n++];
inviteInvest_ = ints[n++];returnTime_ = ints[n++];bedtime_ = ints[n++];wakeupTime_ = ints[n++];visitTime_ = ints[n++];visitWait_ = ints[n++];
queueType_ = ints[n++];queueXi_ = ints[n++];queueYi_ = ints[n++];queueIndex_ = ints[n++];queueDirection_ = ints[n++];visitorEvent_ = ints[n++];
deserializeLinks_ = new int[]{StreamUtil.ReadInt(stream),StreamUtil.ReadInt(stream),StreamUtil.ReadInt(stream),StreamUtil.ReadInt(stream),ints[n++]};
if(nextId_ <= id_){nextId_ = id_ + 1;}
interests_ = new int[StreamUtil.ReadInt(stream)];
for(int i=0;i<interests_.Length;i++){interests_[i] = StreamUtil.ReadInt(stream);}
int num=StreamUtil.ReadInt(stream);
actionRecord_ = new Vector();
for(int i=0;i<num;i++)
{string name=StreamUtil.ReadString(stream);
actionRecord_.AddElement(new object[]{name,new int[]{StreamUtil.ReadInt(stream),StreamUtil.ReadInt(stream)}});}
scripts_ = apdat_.DeserializeScripts(stream);
groupChara_ = GetCharacter().group_;}
private static Building ReadLink(int link)
{for(int i=0;i<apdat_.map_.buildings_.Size();i++)
{Building building=(Building)apdat_.map_.buildings_.ElementAt(i);
if(building.yi_ * 1000 + building.xi_ == link){return building;}
}
return null;}
public void Deserialize2()
{home_ = ReadLink(deserializeLinks_[0]);
reserve_ = ReadLink(deserializeLinks_[1]);
visit_ = ReadLink(deserializeLinks_[2]);
workshop_ = ReadLink(deserializeLinks_[3]);
groupParent_ = deserializeLinks_[4] == -1 ? null : (Human)apdat_.humans_.ElementAt(deserializeLinks_[4]);}
}
}
