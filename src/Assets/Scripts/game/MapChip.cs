/*
 * Represents one cell of the isometric map: its own ground model and frame, an optional building
 * placed on top, and a stack of ground models buried under buildings. Most getters report the
 * building's model and frame when one is present. Placing a building pushes the ground model onto
 * the stack and clears it, and DestructEnd restores it before running BuildEnd. BuildEnd
 * recomputes merge frames for this cell and its four neighbours, then refreshes the map's derived
 * tables unless the map is loading or has updates turned off. Saving writes a fixed record, and
 * building references are resolved later by DeserializeFinal.
 */
using System;

using bririlin.unity.util;
using bririlin.unity.ui;
using main;
using java.io;
using data;
using java.util;

namespace game {
	//----------------------------------------------------.
	// マップ構成の単位であるチップを表すクラス
	//----------------------------------------------------.
	public class MapChip {
		//----------------------------------------------------.
		//変数宣言
		//----------------------------------------------------.
		// メンバキャッシュ用 (インスタンス毎に持つと多いので static で)
		private static AppData apdat_;
		/// <summary>
		/// Same array as apdat_.chipModels_, cached once by the first Init call and shared by every
		/// chip.
		/// </summary>
		private static data.ChipModel[] chipModels_;
		
		/// <summary>
		/// The cell's own model. It is null when the id is -1, and GetModel, GetFrame and Check
		/// hide it while building_ is set.
		/// </summary>
		private data.ChipModel model_;
		private int			frame_;
		/// <summary>
		/// Building placed on this cell. While it is set, GetModel, GetFrame and Check report the
		/// building rather than model_.
		/// </summary>
		private Building 	building_;
		public Building 	structBuilding_;							// 撤去コストに影響を与える下地があった場合の建物
		/// <summary>
		/// Holds short[]{modelId, frame} pairs for ground models covered by buildings. SetBuilding
		/// appends to the end and DestructEnd takes from the front.
		/// </summary>
		public Vector		underStack_;								// 下地があった場合、その情報を保持

		public int 			xi_;										// X 位置(配列)
		public int 			yi_;										// Y 位置(配列)

		public int 			drawX_;										// X 位置(描画位置)
		public int 			drawY_;										// Y 位置(描画位置)

		public int 			mood_;										// 情緒値
		/// <summary>
		/// A value of -1 means no parent. Init and DestructEnd reset it to -1.
		/// </summary>
		public int 			parentXi_;									// 親マップチップの X 位置(配列)
		public int 			parentYi_;									// 親マップチップの Y 位置(配列)

		// セーブ用
		private int 		deserializeBuilding_;
		/// <summary>
		/// Indices into the map's buildings_ list, where -1 means none. They only mean something
		/// between Deserialize and DeserializeFinal.
		/// </summary>
		private int 		deserializeStructBuilding_;

		//----------------------------------------------------.
		// 初期化
		//----------------------------------------------------.
		public MapChip() {
			Init(0, 0);
		}
		public MapChip(int xi, int yi) {
			Init(xi, yi);
		}
		/// <summary>
		/// Draw position is computed once from the grid indices, so assigning xi_ or yi_ later does
		/// not move where the chip is drawn.
		/// </summary>
		private void Init(int xi, int yi) {
			if (apdat_ == null) {
				apdat_ = AppData.GetInstance();
				chipModels_ = apdat_.chipModels_;
			}
			
			xi_ = xi;
			yi_ = yi;

			parentXi_ = parentYi_ = -1;
			drawX_ = apdat_.GetIsometricX(xi, yi);
			drawY_ = apdat_.GetIsometricY(xi, yi);
			
			underStack_ = new Vector();
		}

		//----------------------------------------------------.
		// モデルチップ操作
		//----------------------------------------------------.
		public ChipModel GetModel() {							// building がある場合を考慮して, default で ok
			return GetModel(true);
		}
		/// <summary>
		/// With building true and a building present, the building's model wins; otherwise model_
		/// is returned, which may be null.
		/// </summary>
		public ChipModel GetModel(bool building) {
			// building を考慮する場合
			if (building && building_ != null) {
				return building_.GetModel();
			}
		
			// model だけの場合
			return model_;
		}
		
		public int GetModelId() {								// building がある場合を考慮して, default で ok
			return GetModelId(true);
		}
		/// <summary>
		/// Returns -1 when there is no model, the same value SetModelId treats as clearing.
		/// </summary>
		public int GetModelId(bool building) {					// building がある場合を考慮して, default で ok
			ChipModel model = GetModel(building);
			if (model == null) {
				return -1;
			}
			return model.id_;
		}
		
		public void SetModelId(int id) {
			SetModelId(id, frame_);
		}
		/// <summary>
		/// Id -1 clears the model; any other id is used directly as an index into
		/// apdat_.chipModels_.
		/// </summary>
		public void SetModelId(int id, int frame) {
			ChipModel model;
			if (id == -1) {
				model = null;
			} else {
				model = apdat_.chipModels_[id];
			}
			
			// リビルド抑制
			if (model == model_ && frame == frame_) {
				return;
			}

			model_ = model;
			frame_ = frame;

			// モデルの変更を考慮したマップデータの更新 (ロード中はリビルドしないように)
			if (!apdat_.map_.loading_ && apdat_.map_.update_) {
				apdat_.map_.UpdateModelTable();

				// 再描画
				apdat_.frmGame_.ResetOffscreen();
			}
		}
		
		//----------------------------------------------------.
		// 建築物操作
		//----------------------------------------------------.
		public Building GetBuilding() {
			return building_;
		}
		
		/// <summary>
		/// With st true, the structural building the map reports for this position takes
		/// precedence, falling back to building_.
		/// </summary>
		public Building GetBuilding(bool st) {
			if (st) {
				Building building = GetStructBuilding();
				if (building != null) {
					return building;
				}
			}
			return building_;
		}

		/// <summary>
		/// A null building only clears the reference and leaves model_ untouched.
		/// </summary>
		public void SetBuilding(Building building) {
			building_ = building;
			if (building_ == null) {
				return;
			}
			
			// 下地があった場合、その情報を保持
			if (model_ != null && model_.Check(ChipModel.FLAG_GROUND)) {
				// The push must come before SetModelId(-1, 0) because it reads model_ and frame_.
				// For example, a ground chip with id 5 at frame 2 becomes stack entry {5, 2}.
				underStack_.AddElement(new short[]{(short)model_.id_, (short)frame_});
			}

			// モデルを無しにする
			SetModelId(-1, 0);
			
			// 再描画
			apdat_.frmGame_.ResetOffscreen();
		}

		//----------------------------------------------------.
		// コマ操作
		//----------------------------------------------------.
		public int GetFrame() {									// building がある場合を考慮して, default で ok
			return GetFrame(true);
		}
		public int GetFrame(bool building) {					// building がある場合を考慮して, default で ok
			// building を考慮する場合
			if (building && building_ != null) {
				return building_.GetFrame();
			}

			return frame_;
		}
		/// <summary>
		/// Unlike SetModelId, this only triggers a redraw and never rebuilds the model table.
		/// </summary>
		public void SetFrame(int frame) {
			if (frame_ != frame) {
				apdat_.frmGame_.ResetOffscreen();
			}
			frame_ = frame;
		}

		//----------------------------------------------------.
		// 建築アニメフレーム情報取得
		//----------------------------------------------------.
		public int GetBuildFrame() {
			if (building_ != null) {
				return building_.GetBuildFrame();
			}
			return 0;				// 0 フレームで固定
		}

		//----------------------------------------------------.
		// 建築/改築物に対する事後処理
		//----------------------------------------------------.
		public void BuildEnd() {
			BuildEnd(false);
		}
		public void BuildEnd(bool skip) {
			// ビルディングモデル取得
			ChipModel model = GetModel();
			
			if (model == null) {
				// 特に建築物っぽいモデルがない場合、終了
				return;
			}
			
			if (Check(ChipModel.FLAG_MERGE)) {
				int frame = apdat_.map_.GetMergeFrame(xi_, yi_);
				
				if (frame != -1) {
					// Replaces the chip with the model's joint variant at the frame the map
					// computed from the neighbours.
					SetModelId(model.jointMapChip_, frame);
				}
			}
			
			// マップチップの 4 近傍の結合
			MergeAround();
			
			// マップデータの更新
			if (!apdat_.map_.loading_ && apdat_.map_.update_) {
				// Neighbour combination is refreshed first, then spring, mood, affinity,
				// popularity and entrance data in this fixed order.
				apdat_.map_.UpdateAroundCombination();
				apdat_.map_.UpdateSpringEfficacy(true);
				apdat_.map_.UpdateMood(true);
				apdat_.map_.UpdateAffinity(true);
				apdat_.map_.UpdateRoomPopularity(true);
				apdat_.map_.UpdateEntranceLink(true);

				// 再描画
				apdat_.frmGame_.ResetOffscreen();
			}
		}

		//----------------------------------------------------.
		// 建築/改築物に対する事後処理
		//----------------------------------------------------.
		public void DestructEnd() {
			DestructEnd(true);
		}
		public void DestructEnd(bool dust) {
			
			ChipModel model = GetModel();
			
			// 瓦礫煙をつくる
			if (dust && model != null && model.Check(ChipModel.FLAG_DESTRUCT_DUST)) {
				// Each smoke entry is {drawX, drawY, 0} at this cell's screen position.
				apdat_.destructSmokes_.AddElement(new int[]{drawX_, drawY_, 0});
			}
			
			building_ = null;
			structBuilding_ = null;
			
			// 下地の復活
			// ※ ビルディングが破壊する前に下地が変更されたりは行なわれない (強制撤去で対応)
			if (underStack_.Size() > 0) {
				short[] buf = (short[])underStack_.FirstElement();
				SetModelId(buf[0], buf[1]);
				underStack_.RemoveElementAt(0);
			}
			else {
				// With nothing buried, the cell reverts to CHIP_GROUND at frame 0.
				SetModelId(AppData.CHIP_GROUND, 0);
			}
			
			// 親チップの情報を無しにする
			parentXi_ = -1;
			parentYi_ = -1;
			
			// マップデータの更新
			BuildEnd();
		}

		/// <summary>
		/// First applies fixed frames to neighbouring cells for walls and gates, then recomputes
		/// merge frames for the four orthogonal neighbours.
		/// </summary>
		public void MergeAround() {
			// 近傍の結合
			Map 	map = apdat_.map_;
			ChipModel 	model = GetModel();
			
			if (model != null) {
				if (model.id_ == AppData.CHIP_WALL) {
					
					// The bounds are checked against the row count for y+1 and the row length for
					// x+1. A sidewalk below gets frame 2 and a sidewalk to the right gets frame 5.
					if (yi_ + 1 < map.mapchips_.Length && map.mapchips_[yi_ + 1][xi_].GetModelId() == AppData.CHIP_SIDEWALK) {
						map.mapchips_[yi_ + 1][xi_].SetFrame(2);
					}
					
					if (xi_ + 1 < map.mapchips_[yi_].Length && map.mapchips_[yi_][xi_ + 1].GetModelId() == AppData.CHIP_SIDEWALK) {
						map.mapchips_[yi_][xi_ + 1].SetFrame(5);
					}
				}
				else if (model.id_ == AppData.CHIP_GATE_LEFT) {
					// Left and right gates set the frame of the cell below; top and bottom gates
					// set the frame of the cell to the right.
					map.mapchips_[yi_ + 1][xi_].SetFrame(3);
				}
				else if (model.id_ == AppData.CHIP_GATE_RIGHT) {
					map.mapchips_[yi_ + 1][xi_].SetFrame(4);
				}
				else if (model.id_ == AppData.CHIP_GATE_TOP) {
					map.mapchips_[yi_][xi_ + 1].SetFrame(6);
				}
				else if (model.id_ == AppData.CHIP_GATE_BOTTOM) {
					map.mapchips_[yi_][xi_ + 1].SetFrame(7);
				}
			}

			// Entries are {dx, dy} grid offsets, and the comments name the isometric screen
			// directions.
			int[][] offsets = new int[][]{
				new int[]{0, -1}, // 左上
				new int[]{1, 0}, // 右上
				new int[]{0, 1}, // 右下
				new int[]{-1, 0} // 左下
			};
			
			for (int n = 0; n < offsets.Length; n++) {
				
				int x = xi_ + offsets[n][0];
				int y = yi_ + offsets[n][1];
				
				if (!apdat_.map_.CheckDataRange(x, y)) {
					continue;
				}
				
				MapChip mapchip = apdat_.map_.mapchips_[y][x];
				model = mapchip.GetModel();
				
				if (mapchip.Check(ChipModel.FLAG_MERGE)) {
					int frame = apdat_.map_.GetMergeFrame(x, y);
					
					// When the map reports no merge frame, a neighbour with a parent model reverts
					// to that model at frame 0; otherwise it is left as is.
					if (frame == -1) {
						if (model.parentMapChip_ != -1) {
							mapchip.SetModelId(model.parentMapChip_, 0);
						}
					}
					else {
						mapchip.SetModelId(model.jointMapChip_, frame);
					}
				}
			}
		}

		//----------------------------------------------------.
		// 維持費/撤去費を返す
		//----------------------------------------------------.
		public int GetUpkeep() {
			// Priority is building cost, then the chip model's upkeep_, then 0 when the cell is
			// empty.
			if (building_ != null) {
				// 設置されているビルのコスト
				return building_.GetUpkeep();
			}
			else if (model_ != null) {
				// マップチップのコスト
				return model_.upkeep_;
			}

			return 0;
		}

		public int GetDestructCost() {
			// The structural building's removal cost takes precedence over the placed building's
			// cost and the chip model's removal_.
			Building st = GetStructBuilding();
			if (st != null) {
				// 設置されている構造物ビルのコスト (地下の大部屋の出口などはそのままで撤去できないため)
				return st.GetDestructCost();
			} else if (building_ != null) {
				// 設置されているビルのコスト
				return building_.GetDestructCost();
			} else if (model_ != null) {
				// マップチップのコスト
				return model_.removal_;
			}
			
			return 0;
		}

		//----------------------------------------------------.
		// マップチップが持つ特定フラグがあるかの確認
		//----------------------------------------------------.
		public bool Check(int flag) {
			ChipModel model = GetModel();

			// The building's model from GetModel(true) overrides the cell's model for every flag
			// test.
			if (building_ != null) {
				// ビルを置いているときは表示優先度でビルが MapChip の情報になる
				model = building_.GetModel(true);
			}

			if (model == null) {
				return false;
			}

			return model.Check(flag);
		}

		//----------------------------------------------------.
		// 建て替え中であるかを確認
		//----------------------------------------------------.
		public bool IsConstructing() {
			if (building_ == null) {
				return false;
			}
			return building_.IsConstructing();
		}

		//----------------------------------------------------.
		// シリアライズ
		//----------------------------------------------------.
		public void Serialize(OutputStream os) {
			// model
			short modelId = -1;
			// The record is: short model id, byte frame, short building index, short struct index,
			// byte parentXi, byte parentYi, byte stack count, then count entries of (short id,
			// byte frame). Deserialize must read it in the same order.
			if (model_ != null) {
				modelId = (short)model_.id_;
			}
			short buildingId = -1;		// building リストの index
			if (building_ != null) {
				// The building is stored as its position in the map's buildings_ list, so
				// DeserializeFinal needs that list in the same order.
				buildingId = (short)apdat_.map_.buildings_.IndexOf(building_);
			}
			short structBuildingId = -1;	// 構造物 building リストの index
			if (structBuilding_ != null) {
				structBuildingId = (short)apdat_.map_.buildings_.IndexOf(structBuilding_);
			}

			StreamUtil.WriteShort(os, modelId);
			StreamUtil.WriteByte(os, (byte)frame_);
			StreamUtil.WriteShort(os, buildingId);
			StreamUtil.WriteShort(os, structBuildingId);
			StreamUtil.WriteByte(os, (byte)parentXi_);
			StreamUtil.WriteByte(os, (byte)parentYi_);

			// 下地スタック
			int size = underStack_.Size();
			
			// Only the first 10 buried entries are written; any beyond that are not saved.
			if (size > 10) size = 10; // 下地スタックは最大 10 件まで保存
			
			StreamUtil.WriteByte(os, (byte)size);
			for (int i = 0; i < size; i++) {
				short[] buf = (short[])underStack_.ElementAt(i);
				StreamUtil.WriteShort(os, buf[0]);
				StreamUtil.WriteByte(os, (byte)buf[1]);
			}
		}

		//----------------------------------------------------.
		// デシリアライズ
		//----------------------------------------------------.
		public void Deserialize(InputStream stream) {
			// model
			int modelId = StreamUtil.ReadShort(stream);
			// frame_ is set before SetModelId, so a record whose model matches the current one
			// returns early without a rebuild.
			frame_ = StreamUtil.ReadByte(stream);
			// building リストの参照は最後に (リストの追加後)
			deserializeBuilding_ = StreamUtil.ReadShort(stream);
			deserializeStructBuilding_ = StreamUtil.ReadShort(stream);
			parentXi_ = StreamUtil.ReadByte(stream);
			parentYi_ = StreamUtil.ReadByte(stream);
			SetModelId(modelId, frame_);

			// 下地スタック
			underStack_ = new Vector();
			// The mask reads the count as unsigned, from 0 to 255.
			int size = StreamUtil.ReadByte(stream) & 0xff;
			
			for (int i = 0; i < size; i++) {
				short id = StreamUtil.ReadShort(stream);
				short frame = (short)StreamUtil.ReadByte(stream);
				
				// Entries past the tenth are still read so the stream stays aligned for the next
				// chip, but they are discarded.
				if (i < 10) { // 10 件を超える下地スタックを持つセーブデータへの対策
					underStack_.AddElement(new short[]{id, frame});
				}
			}
		}
		/// <summary>
		/// Must run after the map's buildings_ list holds the loaded buildings, because the saved
		/// indices are looked up there.
		/// </summary>
		public void DeserializeFinal() {
			// リストに挿入後、building リストの参照再生成
			building_ = null;
			if (deserializeBuilding_ != -1) {
				building_ = (Building)apdat_.map_.buildings_.ElementAt(deserializeBuilding_);
			}
			structBuilding_ = null;
			if (deserializeStructBuilding_ != -1) {
				structBuilding_ = (Building)apdat_.map_.buildings_.ElementAt(deserializeStructBuilding_);
			}
		}

		//----------------------------------------------------.
		// 描画必要情報
		//----------------------------------------------------.
		public ResourceManager GetResource() {
			// マップチップ情報
			ChipModel model = GetModel();

			// 各リソース
			ResourceManager resmng = apdat_.resChip_;

			// 季節であれば変更
			if (model.seb_ >= 100) {
				// Models whose seb_ is 100 or more are drawn from the seasonal resource set
				// instead of resChip_.
				resmng = apdat_.resChipSeason_;
			}

			return resmng;
		}

		public int[] GetCenter() {
			return GetCenter(0, 0);
		}
		public int[] GetCenter(int ofsX, int ofsY) {
			// The returned point depends only on the grid indices and the offsets passed to
			// AppData.GetCellCenter.
			int[] p = apdat_.GetCellCenter(xi_, yi_, ofsX, ofsY);

			ChipModel model = model_;
			if (building_ != null) {
				model = building_.GetModel();
			}

			return p;
		}
		
		//----------------------------------------------------.
		// 情緒値の更新
		//----------------------------------------------------.
		public int UpdateMood() {
			Building building = GetBuilding();
			ChipModel model = GetModel();
			
			// mood_ is reset each call. A building computes the value itself; otherwise the
			// model's mood is used, and an empty cell stays 0.
			mood_ = 0;
			if (building != null) {
				// building の情操効果を参照しているので, それに計算させる
				mood_ = building.UpdateMood();

				// 特殊 building であれば, building により特殊化には使われないが, isBroken では SENTIMENT を参照するので計算してもらう
				if (structBuilding_ != null) {
					// The structural building receives the same value so its own mood_ matches
					// this cell.
					structBuilding_.mood_ = mood_;
				}
				
			}
			else if (model != null) {
				mood_ += model.GetMood();
			}
			
			return mood_;
		}

		//----------------------------------------------------.
		// MapModel と building を合わせた名前を取得 (home は building の名前だけを持ち返す)
		//----------------------------------------------------.
		public string GetModelAndBuildingName() {
			// A building with the VISIT flag yields "modelName buildingName"; other buildings
			// yield only the model name. Without a building the cell's model name is used, and an
			// empty string is returned when there is neither.
			Building buildingSt = GetBuilding(true); // 特殊 building の可能性もあるので, 参照先を訪問への機能を持った特殊物置だったら, そっちを参照する
			string ret = string.Empty;

			if (buildingSt != null) {
				ChipModel buildingStModel = buildingSt.GetModel(true);
				// 訪問ビルの場合, モデルは考慮せずに名前だけを設定する
				if (buildingStModel != null && buildingStModel.Check(ChipModel.FLAG_VISIT)) {
					ret = buildingStModel.name_ + " " + buildingSt.name_;
				}
				else {
					if (buildingStModel != null) {
						ret += buildingStModel.name_;
					}
				}
			}
			else if (model_ != null) {
				ret += model_.name_;
			}
			return ret;
		}

		//----------------------------------------------------.
		// 構造物 building の取得 え下地に構造物ビルを持っていたとしても取得する
		//----------------------------------------------------.
		public Building GetStructBuilding() {
			return apdat_.map_.GetStructBuilding(xi_, yi_);
		}

		//----------------------------------------------------.
		// 現在使っているモデルでの高さ取得
		//----------------------------------------------------.
		public int GetHeight() {
			// Reports 0 while a building is under construction; otherwise the height comes from
			// GetModel(), so a building's model takes precedence.
			if (IsConstructing()) {
				return 0;
			}
			
			return GetModel().height_;
		}
	}
}
