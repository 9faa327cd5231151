/*
 * Holds the grid of MapChip cells (mapchips_[y][x]) and the Building list placed on it, and keeps
 * derived state in step with them: per-model and per-type building tables, combination counts,
 * mood, affinity, spring efficacy, room popularity and entrance links. A map is filled either by
 * Init (parse the text, place single-cell then multi-cell models, then Setup) or by Deserialize
 * followed by DeserializeFinal, which also ends in Setup. Build and Destruct edit cells and
 * buildings, and Destruct reruns the refresh passes with balloons shown. Both path searches fill
 * the shared routeMap_ grid: one is a ring-by-ring reach map bounded by the lot and the sidewalk
 * appear points, the other a best-first search with a Manhattan estimate whose step costs depend
 * on the c3 fields. The view rectangle, computed from the lot, decides where the sidewalk appear
 * points stop.
 */
using java.lang;
using java.util;
using data;
using main;
using bririlin.unity.math;
using bririlin.unity.util;
using bririlin.unity.ui;
using bririlin.unity.m3d4.util3d;

namespace game {

    public class Map {
    /// <summary>
    /// ResetSideWalk adds STEP_X and STEP_Y to isometric cell positions, and both feed
    /// NORMAL_ONE_STEP_TIME.
    /// </summary>
    public static int STEP_X = 30;
    public static int STEP_Y = 15;

    /// <summary>
    /// UpdateViewRange pads the view rectangle by SIZE_W and SIZE_H.
    /// </summary>
    public static int SIZE_W = 60;
    public static int SIZE_H = 29;

    /// <summary>
    /// Indexed [y][x]. It starts empty, so GetWidthNum and GetHeightNum return 0 until LoadMap
    /// runs.
    /// </summary>
    public MapChip[][] mapchips_ = new MapChip[0][];

    private AppData apdat_;

    private Canvas canvas_;

    public int viewX_, viewY_, viewW_, viewH_;

    /// <summary>
    /// One list of buildings per model id, rebuilt by UpdateModelTable and read by GetMapChips.
    /// </summary>
    public Vector[] modelTable_;

    /// <summary>
    /// One list of buildings per model type_, rebuilt by UpdateModelTable and read by
    /// GetTypeMapChips.
    /// </summary>
    public Vector[] modelTypeTable_;

    /// <summary>
    /// Every Building created by Build, including the extra structure building on each structure's
    /// anchor cell; Destruct removes those structure buildings from the list.
    /// </summary>
    public Vector buildings_;

    public bool update_ = true;

    /// <summary>
    /// Set while LoadMap, Init's build passes and Deserialize run. While it is set,
    /// UpdateModelTable returns at once and Destruct skips its refresh passes.
    /// </summary>
    public bool loading_;

    /// <summary>
    /// Selects the cost rule used by GetNodeCost. GetRouteMap sets it to C3TYPE_FORCE for its retry
    /// and puts it back to C3TYPE_DEFAULT after every call.
    /// </summary>
    public int c3Type_;

    public const int C3TYPE_DEFAULT = 0;

    public const int C3TYPE_FORCE = 1;

    /// <summary>
    /// TERRITORY and SKY are static fields, not constants, so they cannot be switch case labels;
    /// GetNodeCost tests SKY with an if before its switch.
    /// </summary>
    public static int C3TYPE_TERRITORY = 2;

    public static int C3TYPE_SKY = 3;

    /// <summary>
    /// Names one cell that both searches treat as passable; the best-first search still requires
    /// that cell to have a model. GetRouteMap resets it to -1.
    /// </summary>
    public int c3xi_;

    public int c3yi_;

    /// <summary>
    /// Flips the indoor penalty in GetNodeCost: when false, indoor cells cost 40 more; when true,
    /// outdoor cells do.
    /// </summary>
    public bool c3PriorityIndoor_;

    public static int[][] MERGE_TABLE = new int[][] { new int[] { 0, 4, 4, 4 }, new int[] { 0, 9, 2, 5 }, new int[] { 0, 6, 8, 10 }, new int[] { 0, 1, 7, 3 } };
    /// <summary>
    /// Base cost of one step. The searches add 1 for a turn or for an off-priority first step,
    /// which is small next to a whole step.
    /// </summary>
    public static int ONE_STEP_COST = 10;

    /// <summary>
    /// sqrt(30*30 + 15*15) = sqrt(1125) ≈ 33.54, which halves to 16.77 and truncates to 16.
    /// </summary>
    public static int NORMAL_ONE_STEP_TIME = (int)((FastMath.Sqrt(STEP_X * STEP_X + STEP_Y * STEP_Y) / 2d));

    /// <summary>
    /// List of object[] {JInteger flag, Building[]} pairs. GetMapChips fills it and ClearCache
    /// empties it.
    /// </summary>
    public Vector cache_ = new Vector();

    /// <summary>
    /// Laid out as [group][lane] = {x, y}. ResetSideWalk sets it, and GetRouteMapDFS widens its
    /// bounds to include every point.
    /// </summary>
    public int[][][] appearPoints_;

    /// <summary>
    /// Three sidewalk groups, each with two starting lanes given as {x, y}. The group index also
    /// selects the step in SIDEWALK_DIRECT.
    /// </summary>
    public static int[][][] SIDEWALK_START = new int[][][] {
        new int[][] { new int[] { 0, 34 }, new int[] { 0, 35 } }, new int[][] { new int[] { 47, 34 }, new int[] { 47, 35 } },
        new int[][] { new int[] { 36, 0 }, new int[] { 37, 0 } }
    };
    /// <summary>
    /// Step direction per group: +x, -x and +y.
    /// </summary>
    public static int[][] SIDEWALK_DIRECT = new int[][] { new int[] { 1, 0 }, new int[] { -1, 0 }, new int[] { 0, 1 } };

    /// <summary>
    /// Lot bounds in cell coordinates. CheckLot treats all four as inclusive.
    /// </summary>
    public int lotLeft_, lotTop_, lotRight_, lotBottom_;

    /// <summary>
    /// One count per entry of apdat_.combinationData_. Setup allocates it and each
    /// UpdateAroundCombination zeroes it.
    /// </summary>
    public int[] combinations_;

    /// <summary>
    /// Node grid [y][x][field], created on the first search and reused by both searches. A returned
    /// map is overwritten by the next search that uses it.
    /// </summary>
    private int[][][] routeMap_;

    /// <summary>
    /// Circular queue shared by both searches; every position is taken modulo its 256 slots.
    /// </summary>
    private int[][] routeQueue_ = new int[256][];

    private int routeQueueIndex_, routeQueueSize_;

    private int[] _getRouteMap_tmp = new int[4];

    /// <summary>
    /// Only fetches the AppData and Canvas instances; the grid stays empty until Init or LoadMap.
    /// </summary>
    public Map() {
        apdat_ = AppData.GetInstance();

        canvas_ = Canvas.GetInstance();
    }

    /// <summary>
    /// Parses the map text, places every parsed model with construction skipped, then rebuilds all
    /// derived state.
    /// </summary>
    public void Init(string source) {
        // After the two increments the lot spans columns 23..35 and rows 24..33 (lotRight_ goes
        // from 34 to 35).
        lotLeft_ = 23;
        lotTop_ = 24;
        lotRight_ = 34;
        lotBottom_ = 32;
        lotRight_++;
        lotBottom_++;

        // LoadMap must run first, because the build passes below read each cell's parsed model id
        // and frame.
        LoadMap(source);

        loading_ = true;

        try {
            buildings_ = new Vector();

            // The first pass places only 1×1 models.
            for (int yi = 0; yi < mapchips_.Length; yi++) {
                for (int xi = 0; xi < mapchips_[yi].Length; xi++) {
                    MapChip mapchip = mapchips_[yi][xi];
                    data.ChipModel model = mapchip.GetModel(false);

                    if (model == null) {
                        continue;
                    }
                    if (model.sizeWidth_ == 1 && model.sizeHeight_ == 1) {
                        Build(model.id_, xi, yi, true, mapchip.GetFrame());
                    }
                }
            }

            // The second pass places every model wider or taller than one cell, so its Build calls
            // run over cells the first pass has already filled.
            for (int yi = 0; yi < mapchips_.Length; yi++) {
                for (int xi = 0; xi < mapchips_[yi].Length; xi++) {
                    MapChip mapchip = mapchips_[yi][xi];
                    data.ChipModel model = mapchip.GetModel(false);

                    if (model == null) {
                        continue;
                    }
                    if (model.sizeWidth_ > 1 || model.sizeHeight_ > 1) {
                        Build(model.id_, xi, yi, true, mapchip.GetFrame());
                    }
                }
            }
        } finally {
            loading_ = false;
        }

        // Setup runs only after loading_ is cleared, because UpdateModelTable inside it does
        // nothing while loading.
        Setup();
    }

    /// <summary>
    /// Rebuilds the derived state with balloons off, in a fixed order. combinations_ must exist
    /// before UpdateAroundCombination. UpdateModelTable must precede UpdateSpringEfficacy, which
    /// reads modelTypeTable_. UpdateViewRange recomputes the appear points that GetRouteMapDFS
    /// reads.
    /// </summary>
    public void Setup() {
        combinations_ = new int[apdat_.combinationData_.Length];

        UpdateModelTable();
        UpdateViewRange();
        UpdateAroundCombination();
        UpdateSpringEfficacy(false);
        UpdateMood();
        UpdateAffinity(false);
        UpdateRoomPopularity(false);
        UpdateEntranceLink(false);
    }

    public void UpdateMood() {
        UpdateMood(false);
    }

    /// <summary>
    /// Walks the lot with lotRight_ and lotBottom_ as exclusive ends and skips cells under
    /// construction. It stores each cell's UpdateMood result as the new mood and, when show is set,
    /// compares it with the old one.
    /// </summary>
    public void UpdateMood(bool show) {
        for (int y = lotTop_; y < lotBottom_; y++) {
            for (int x = lotLeft_; x < lotRight_; x++) {
                if (mapchips_[y][x].IsConstructing()) {
                    continue;
                }
                int mood = mapchips_[y][x].mood_;
                int newmood = mapchips_[y][x].UpdateMood();
                if (!show) {
                    continue;
                }
                // A change from an old mood of 0 shows nothing, so a cell's first evaluation pops
                // no balloon.
                if (mood != newmood && mood != 0) {
                    Building building = mapchips_[y][x].GetBuilding();
                    // Only the building's own cell (xi_, yi_) reacts, so a building covering
                    // several cells gets one balloon, not one per cell.
                    if (building != null && building.xi_ == x && building.yi_ == y) {
                        if (show && building.GetModel(true).Check(ChipModel.FLAG_VISIT)) {
                            int mt = -1;
                            if (mood < newmood) {
                                mt = AppData.FUKIDASHI_MOOD_UP;
                            } else {
                                mt = AppData.FUKIDASHI_MOOD_DOWN;
                            }
                            // Inside a structure the balloon goes to the structure building, and
                            // only from the cell that holds structBuilding_; other cells of the
                            // structure show nothing.
                            Building structBuilding = mapchips_[y][x].GetStructBuilding();
                            if (structBuilding == null) {
                                building.SetFukidashi(mt, 20, true);
                            } else if (structBuilding == mapchips_[y][x].structBuilding_) {
                                structBuilding.SetFukidashi(mt, 20, true);
                            }
                        }
                    }
                }
            }
        }
    }

    public void UpdateAffinity() {
        UpdateAffinity(false);
    }

    /// <summary>
    /// For each visitable, finished building, snapshots its affinities and recomputes them. With
    /// show set and the building not a bath, it sums the change per zone in whole AFFINITY_UNIT
    /// steps.
    /// </summary>
    public void UpdateAffinity(bool show) {
        int[] affinityBackup = new int[apdat_.customerZone_.Length];
        for (int i = 0; i < buildings_.Size(); i++) {
            Building building = (Building)buildings_.ElementAt(i);
            if (building.GetModel(true).Check(ChipModel.FLAG_VISIT)) {
                if (building.IsConstructing()) {
                    continue;
                }
                // Copies affinityBackup.Length entries, one per entry of apdat_.customerZone_.
                System.Array.Copy(building.customerZoneAffinity_, 0, affinityBackup, 0, affinityBackup.Length);
                building.UpdateAroundAffinity();
                if (show && building.GetModel().type_ != ChipModel.TYPE_BATH) {
                    int sum = 0;
                    for (int j = 0; j < building.customerZoneAffinity_.Length; j++) {
                        // Integer division counts only whole units crossed. With a unit of 10, a
                        // change from 25 to 29 adds 0, while 29 to 31 adds 1.
                        sum += building.customerZoneAffinity_[j] / ChipModel.AFFINITY_UNIT
                            - affinityBackup[j] / ChipModel.AFFINITY_UNIT;
                    }
                    int mt = -1;
                    if (sum > 0) {
                        mt = AppData.FUKIDASHI_AFFINITY_UP;
                    } else if (sum < 0) {
                        mt = AppData.FUKIDASHI_AFFINITY_DOWN;
                    }
                    if (mt != -1) {
                        // A rise passes 30 to SetFukidashi and a fall passes 20.
                        int wait = 20;
                        if (mt == AppData.FUKIDASHI_AFFINITY_UP) {
                            wait = 30;
                        }
                        // Inside a structure only the structure building itself gets the balloon;
                        // an ordinary building inside it shows none.
                        Building structBuilding = mapchips_[building.yi_][building.xi_].GetStructBuilding();
                        if (structBuilding == null) {
                            building.SetFukidashi(mt, wait, true);
                        } else if (structBuilding == building) {
                            structBuilding.SetFukidashi(mt, wait, true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Zeroes combinations_ before the building pass and reads it afterwards, so a positive entry
    /// reflects only this pass. Buildings lacking FLAG_VISIT or FLAG_BUILD_ENABLE are skipped.
    /// </summary>
    public void UpdateAroundCombination() {
        for (int i = 0; i < combinations_.Length; i++) {
            combinations_[i] = 0;
        }
        for (int i = 0; i < apdat_.map_.buildings_.Size(); i++) {
            Building building = (Building)apdat_.map_.buildings_.ElementAt(i);
            if (!building.Check(ChipModel.FLAG_VISIT)) { continue; }
            if (!building.Check(ChipModel.FLAG_BUILD_ENABLE)) { continue; }
            building.UpdateCombinations();
        }
        for (int i = 0; i < combinations_.Length; i++) {
            if (combinations_[i] <= 0) {
                continue;
            }
            // Only STATE_UNFINDED entries change: they move to STATE_FINDED and are marked new_.
            // Combinations already found keep their state.
            if (apdat_.combinationData_[i].state_ == CombinationData.STATE_UNFINDED) {
                apdat_.combinationData_[i].ChangeState(CombinationData.STATE_FINDED);
                apdat_.combinationData_[i].new_ = true;
            }
        }
    }

    /// <summary>
    /// Returns true if any finished bath's own UpdateSpringEfficacy returned true. With show set,
    /// compares total efficacy before and after to choose an up or down balloon.
    /// </summary>
    public bool UpdateSpringEfficacy(bool show) {
        bool updated = false;
        // Reads modelTypeTable_, so UpdateModelTable must have run since buildings_ last changed.
        Building[] springs = GetTypeMapChips(ChipModel.TYPE_BATH);
        for (int i = 0; i < springs.Length; i++) {
            Building spring = springs[i];
            if (spring.IsConstructing()) {
                continue;
            }
            int oldsum = 0;
            // A bath with no efficacies array starts from a sum of 0.
            if (spring.efficacies_ != null) {
                for (int k = 0; k < spring.efficacies_.Length; k++) {
                    oldsum += spring.efficacies_[k];
                }
            }
            bool b = spring.UpdateSpringEfficacy(true);
            if (b) {
                updated = true;
            }
            if (show) {
                int sum = 0;
                for (int k = 0; k < spring.efficacies_.Length; k++) {
                    sum += spring.efficacies_[k];
                }
                int mt = -1;
                if (sum > oldsum) {
                    mt = AppData.FUKIDASHI_EFFICACY_UP;
                } else if (sum < oldsum) {
                    mt = AppData.FUKIDASHI_EFFICACY_DOWN;
                }
                if (mt != -1) {
                    int wait = 20;
                    if (mt == AppData.FUKIDASHI_EFFICACY_UP) {
                        wait = 30;
                    }
                    Building structBuilding = mapchips_[spring.yi_][spring.xi_].GetStructBuilding();
                    if (structBuilding == null) {
                        spring.SetFukidashi(mt, wait, true);
                    } else if (structBuilding == spring) {
                        structBuilding.SetFukidashi(mt, wait, true);
                    }
                }
            }
        }
        return updated;
    }

    /// <summary>
    /// Recomputes popularity for every guest-room building, finished or not.
    /// </summary>
    public void UpdateRoomPopularity(bool delay) {
        for (int i = 0; i < buildings_.Size(); i++) {
            Building building = (Building)buildings_.ElementAt(i);
            if (building.GetModel(true).type_ == ChipModel.TYPE_GUEST_ROOM) {
                building.UpdatePopularity();
            }
        }
    }

    /// <summary>
    /// With delay set, this only marks entrance buildings so that UpdateEntranceLinkFlush updates
    /// them later; Destruct uses this delayed form.
    /// </summary>
    public void UpdateEntranceLink(bool delay) {
        for (int i = 0; i < buildings_.Size(); i++) {
            Building building = (Building)buildings_.ElementAt(i);
            if (building.GetModel(true).type_ != ChipModel.TYPE_ENTRANCE) {
                continue;
            }
            if (delay) {
                building.updateEntranceReserved_ = true;
            } else {
                building.UpdateEntrancies();
            }
        }
    }

    /// <summary>
    /// Runs UpdateEntrancies on each entrance building marked by UpdateEntranceLink(true).
    /// </summary>
    public void UpdateEntranceLinkFlush() {
        for (int i = 0; i < buildings_.Size(); i++) {
            Building building = (Building)buildings_.ElementAt(i);
            if (building.GetModel(true).type_ == ChipModel.TYPE_ENTRANCE) {
                if (building.updateEntranceReserved_) {
                    building.UpdateEntrancies();
                }
            }
        }
    }

    public void LoadMap(string source) {
        loading_ = true;

        try {
            string[] lines = StringUtil.Split(source, "\n");
            int[] appear1 = AppData.GetIntArray(lines[0]);
            string[] wa_y = StringUtil.Split(lines[1], "\t");
            mapchips_ = new MapChip[wa_y.Length][];
            for (int i = 0; i < mapchips_.Length; i++) {
                string[] wa_x = StringUtil.Split(wa_y[i], ",");
                mapchips_[i] = new MapChip[wa_x.Length];
                for (int j = 0; j < wa_x.Length; j++) {
                    // MapChip takes (x, y), so j is the column and i the row.
                    MapChip mapchip = new MapChip(j, i);
                    string[] wa_2a = StringUtil.Split(wa_x[j], "&");
                    mapchip.SetModelId(JInteger.ParseInt(wa_2a[0]), 
                        JInteger.ParseInt(wa_2a[1]));
                    mapchips_[i][j] = mapchip;
                }
            }

            // Each further line is another layer with the same layout. It walks rows by the grid
            // height, so every layer needs at least that many tab fields.
            for (int i = 2; i < lines.Length; i++) {
                wa_y = StringUtil.Split(lines[i], "\t");
                for (int j = 0; j < mapchips_.Length; j++) {
                    string[] wa_x = StringUtil.Split(wa_y[j], ",");
                    for (int k = 0; k < wa_x.Length; k++) {
                        string[] wa_2a = StringUtil.Split(wa_x[k], "&");
                        short modelId = JShort.ParseShort(wa_2a[0]);
                        short frame = JShort.ParseShort(wa_2a[1]);
                        // Entries with model id -1 are skipped; the rest push {modelId, frame}
                        // onto the cell's underStack_ in line order.
                        if (modelId != -1) {
                            mapchips_[j][k].underStack_.AddElement(new short[]{modelId, frame});
                        }
                    }
                }
            }
        } finally {
            loading_ = false;
        }
    }

    /// <summary>
    /// Computes the screen rectangle showing the lot plus a one-cell border, then repositions the
    /// sidewalk appear points against it.
    /// </summary>
    public void UpdateViewRange() {
        int minx = SIZE_W, miny = SIZE_H;
        int x1 = int.MaxValue;
        int y1 = int.MaxValue;
        int x2 = int.MinValue;
        int y2 = int.MinValue;

        // With Init's lot this gives columns 22..35 and rows 23..33.
        int stepLeft = lotLeft_ - 1;
        int stepRight = lotRight_ + 1 - 1;
        int stepTop = lotTop_ - 1;
        int stepBottom = lotBottom_ + 1 - 1;
        minx = 0;
        miny = 0;

        // The left edge comes from the bottom-left cell, the right from the top-right, the top
        // from the top-left and the bottom from the bottom-right. The right and bottom edges add
        // one cell size.
        x1 = mapchips_[stepBottom][stepLeft].drawX_;
        x2 = mapchips_[stepTop][stepRight].drawX_ + SIZE_W;
        y1 = mapchips_[stepTop][stepLeft].drawY_;
        y2 = mapchips_[stepBottom][stepRight].drawY_ + SIZE_H;

        viewX_ = x1;
        // Pads the top by one cell height and the bottom by one cell height minus 15.
        viewY_ = y1 - SIZE_H;
        viewW_ = x2 - viewX_;
        viewH_ = y2 + SIZE_H - viewY_ - 15;

        // Appear points depend on viewX_..viewH_, so this must run after those are set.
        ResetSideWalk();
    }

    /// <summary>
    /// Returns row 0's length. CheckDataRange checks each row's own length instead.
    /// </summary>
    public int GetWidthNum() {
        if (mapchips_.Length > 0) {
            return mapchips_[0].Length;
        }
        return 0;
    }

    public int GetHeightNum() {
        return mapchips_.Length;
    }

    /// <summary>
    /// Writes the lot bounds as one byte each, so each must be below 256 to survive the cast. It
    /// then writes the lot's cells plus a one-cell border, a short building count, and each
    /// building. With Init's lot that is rows 23..34 and columns 22..36, which is 12×15 = 180
    /// cells.
    /// </summary>
    public void Serialize(java.io.OutputStream os) {
        StreamUtil.WriteByte(os, (byte)lotLeft_);
        StreamUtil.WriteByte(os, (byte)lotTop_);
        StreamUtil.WriteByte(os, (byte)lotRight_);
        StreamUtil.WriteByte(os, (byte)lotBottom_);
        for (int y = lotTop_ - 1; y <= lotBottom_ + 1; y++) {
            for (int x = lotLeft_ - 1; x <= lotRight_ + 1; x++) {
                MapChip mapchip = mapchips_[y][x];
                mapchip.Serialize(os);
            }
        }
        // The count is written as a short, so the list must stay at or below 32767 buildings to
        // round-trip.
        StreamUtil.WriteShort(os, (short)buildings_.Size());
        for (int i = 0; i < buildings_.Size(); i++) {
            Building building = (Building)buildings_.ElementAt(i);
            building.Serialize(os);
        }
    }

    /// <summary>
    /// Mirrors Serialize. It reads the lot bounds first and uses them to pick which existing cells
    /// to read into, so mapchips_ must already cover that range. The building list is replaced;
    /// DeserializeFinal then finishes the cells and buildings and runs Setup.
    /// </summary>
    public void Deserialize(java.io.InputStream stream) {
        try {
            loading_ = true;
            lotLeft_ = StreamUtil.ReadByte(stream);
            lotTop_ = StreamUtil.ReadByte(stream);
            lotRight_ = StreamUtil.ReadByte(stream);
            lotBottom_ = StreamUtil.ReadByte(stream);
            for (int y = lotTop_ - 1; y <= lotBottom_ + 1; y++) {
                for (int x = lotLeft_ - 1; x <= lotRight_ + 1; x++) {
                    MapChip mapchip = mapchips_[y][x];
                    mapchip.Deserialize(stream);
                }
            }
            buildings_ = new Vector();
            int count = StreamUtil.ReadShort(stream);
            for (int i = 0; i < count; i++) {
                Building building = new Building();
                building.Deserialize(stream);
                buildings_.AddElement(building);
            }
        } finally {
            loading_ = false;
        }
    }

    /// <summary>
    /// Runs DeserializeFinal over rows lotTop_-1..lotBottom_ and columns lotLeft_-1..lotRight_,
    /// then over every building, then Setup. Call it after Deserialize.
    /// </summary>
    public void DeserializeFinal() {
        for (int y = lotTop_ - 1; y <= lotBottom_; y++) {
            for (int x = lotLeft_ - 1; x <= lotRight_; x++) {
                mapchips_[y][x].DeserializeFinal();
            }
        }
        for (int i = 0; i < buildings_.Size(); i++) {
            Building building = (Building)buildings_.ElementAt(i);
            building.DeserializeFinal();
        }
        Setup();
    }

    /// <summary>
    /// Does nothing while loading_ is set; Init and DeserializeFinal reach it through Setup once
    /// the flag is cleared.
    /// </summary>
    public void UpdateModelTable() {
        if (loading_) {
            return;
        }
        if (modelTable_ == null) {
            // Sized once, to the model count at the first call.
            modelTable_ = new Vector[apdat_.chipModels_.Length];
        }
        for (int i = 0; i < modelTable_.Length; i++) {
            if (modelTable_[i] == null) {
                modelTable_[i] = new Vector();
            } else {
                // Existing lists are emptied and refilled in place.
                modelTable_[i].RemoveAllElements();
            }
        }
        for (int i = 0; i < buildings_.Size(); i++) {
            Building building = (Building)buildings_.ElementAt(i);
            int modelId = building.GetModelId();
            // Buildings with model id -1 are left out of the table.
            if (modelId != -1) {
                modelTable_[modelId].AddElement(building);
            }
        }

        if (modelTypeTable_ == null) {
            // There are 64 slots, so a model type_ must be in 0..63 or be -1, which is skipped.
            modelTypeTable_ = new Vector[64];
        }
        for (int i = 0; i < modelTypeTable_.Length; i++) {
            if (modelTypeTable_[i] == null) {
                modelTypeTable_[i] = new Vector();
            } else {
                modelTypeTable_[i].RemoveAllElements();
            }
        }
        for (int i = 0; i < buildings_.Size(); i++) {
            Building building = (Building)buildings_.ElementAt(i);
            data.ChipModel model = building.GetModel(true);
            if (model.type_ != -1) {
                modelTypeTable_[model.type_].AddElement(building);
            }
        }

        // GetMapChips results are built from modelTable_, so the cache is dropped whenever the
        // tables are rebuilt.
        ClearCache();
    }

    /// <summary>
    /// Uses the model's default frame_. When buildId is -1 it passes frame 0, which clears the
    /// cell.
    /// </summary>
    public MapChip Build(int buildId, int xi, int yi, bool skipConstruction) {
        ChipModel model = null;
        int frame = 0;
        if (buildId != -1) {
            model = apdat_.chipModels_[buildId];
            frame = model.frame_;
        }
        return Build(buildId, xi, yi, skipConstruction, frame);
    }

    /// <summary>
    /// (xi, yi) is the bottom-right anchor of the model's structure_ grid. A buildId of -1 clears
    /// one cell. Outside the lot, the id is written to that single cell with no Building. Inside
    /// the lot, each structure_ entry is placed, with a Building for each FLAG_BUILDING sub-model.
    /// </summary>
    public MapChip Build(int buildId, int xi, int yi, bool skipConstruction, int frame) {
        if (buildId == -1) {
            MapChip mapchip = apdat_.map_.mapchips_[yi][xi];
            mapchip.SetModelId(-1, 0);
            mapchip.parentXi_ = -1;
            mapchip.parentYi_ = -1;
            return mapchip;
        }
        data.ChipModel model = apdat_.chipModels_[buildId];
        if (!CheckLot(xi, yi)) {
            MapChip mapchip = apdat_.map_.mapchips_[yi][xi];
            mapchip.SetModelId(buildId, frame);
            mapchip.parentXi_ = -1;
            mapchip.parentYi_ = -1;
            return mapchip;
        }
        // Visits structure_ from its last row and column back to the first, so the bottom-right
        // cell comes first.
        for (int k = model.structure_.Length - 1; k >= 0; k--) {
            for (int l = model.structure_[k].Length - 1; l >= 0; l--) {
                data.ChipModel subModel = apdat_.chipModels_[model.structure_[k][l]];
                // Offsets put structure_[0][0] at the top-left. A structure 2 wide and 3 tall at
                // (10,20) places [2][1] at (10,20) and [0][0] at (9,18).
                int xx = xi - (model.structure_[0].Length - 1) + l;
                int yy = yi - (model.structure_.Length - 1) + k;
                MapChip mapchip = apdat_.map_.mapchips_[yy][xx];
                // For a model of more than one cell, each sub-model's own frame replaces the
                // caller's, passed through AppData.ClampMin with 0. A 1×1 model keeps the given
                // frame.
                if (model.structure_.Length * model.structure_[0].Length > 1) {
                    frame = AppData.ClampMin(subModel.frame_, 0);
                }
                if (subModel.Check(ChipModel.FLAG_BUILDING)) {
                    Building building = new Building(xx, yy);
                    building.SetModelId(subModel.id_, frame);
                    building.buildWait_ = building.buildMaxWait_ = subModel.buildWait_;
                    buildings_.AddElement(building);
                    // The footprint runs up and left from the building's own cell: a 2×2 sub-model
                    // at (10,20) marks cells x 9..10, y 19..20.
                    for (int i = 0; i < subModel.sizeHeight_; i++) {
                        for (int j = 0; j < subModel.sizeWidth_; j++) {
                            apdat_.map_.mapchips_[building.yi_ - i][building.xi_ - j].SetBuilding(building);
                        }
                    }
                    // When construction is skipped, the wait is zeroed so BuildEnd runs at once.
                    // Otherwise the building stays under construction and the cell only calls
                    // MergeAround.
                    if (skipConstruction) {
                        building.buildWait_ = 0;
                    }
                    if (building.buildWait_ == 0) {
                        building.BuildEnd(skipConstruction);
                    } else {
                        mapchip.MergeAround();
                    }
                } else {
                    mapchip.SetModelId(subModel.id_, frame);
                    mapchip.BuildEnd(true);
                }
                // Structure models tag every cell with the anchor as parent and put one extra,
                // already finished structure Building on the anchor cell. GetStructBuilding and
                // the visitor counts find the structure through that parent.
                if (model.CheckStructure()) {
                    mapchip.parentXi_ = xi;
                    mapchip.parentYi_ = yi;
                    if (mapchip.xi_ == xi && mapchip.yi_ == yi) {
                        Building building = new Building(xi, yi);
                        building.SetModelId(model.id_, 0);
                        building.buildWait_ = 0;
                        building.buildMaxWait_ = model.buildWait_;
                        building.BuildEnd(true);
                        buildings_.AddElement(building);
                        mapchip.structBuilding_ = building;
                    }
                } else {
                    // Non-structure models clear any parent left on this cell by an earlier
                    // structure.
                    mapchip.parentXi_ = -1;
                    mapchip.parentYi_ = -1;
                }
            }
        }
        return apdat_.map_.mapchips_[yi][xi];
    }

    /// <summary>
    /// Returns -1 when the cell's model has no joint. Otherwise bit i is set when the neighbour at
    /// AppData.DIRECT1[i] has a different joint id, with off-grid or model-less neighbours counting
    /// as -1. The result is that mask minus 1: bits 0 and 2 give 5, so frame 4.
    /// </summary>
    public int GetMergeFrame(int xi, int yi) {
        MapChip mapchip = mapchips_[yi][xi];
        ChipModel model = mapchip.GetModel();
        int data = 0;
        if (model.jointMapChip_ == -1) {
            return -1;
        }
        for (int i = 0; i < AppData.DIRECT1.Length; i++) {
            int xx = xi + AppData.DIRECT1[i][0];
            int yy = yi + AppData.DIRECT1[i][1];
            int value0 = model.jointMapChip_;
            int value1 = -1;
            if (CheckDataRange(xx, yy) && mapchips_[yy][xx].GetModel() != null) {
                ChipModel nearModel = mapchips_[yy][xx].GetModel();
                value1 = nearModel.jointMapChip_;
            }
            if (value0 != value1) {
                data |= (1 << ((i) & 31));
            }
        }
        // When every neighbour matches, returns the last frame of the joint model's sprite set.
        // Values of seb from 100 up use resChipSeason_ with index seb % 100.
        if (data == 0) {
            int seb = apdat_.chipModels_[model.jointMapChip_].seb_;
            ResourceManager resChip = apdat_.resChip_;
            if (seb >= 100) {
                resChip = apdat_.resChipSeason_;
            }
            return resChip.seb[seb % 100].GetMaxFrame() - 1;
        }
        return data - 1;
    }

    /// <summary>
    /// Any cell of a structure redirects to its anchor, then each structure_ cell is torn down
    /// through its building's DestructEnd, or the cell's own DestructEnd if it has no building.
    /// Structure buildings are removed from the list. Unless loading, the refresh passes rerun with
    /// balloons shown and entrance updates delayed.
    /// </summary>
    public void Destruct(MapChip chip) {
        if (chip.parentXi_ != -1) {
            chip = mapchips_[chip.parentYi_][chip.parentXi_];
        }
        data.ChipModel model = chip.GetModel();
        // Structure cells take their footprint from the structure building's model rather than the
        // anchor cell's model.
        if (chip.GetStructBuilding() != null) {
            model = chip.GetStructBuilding().GetModel();
        }
        for (int i = 0; i < model.structure_.Length; i++) {
            for (int j = 0; j < model.structure_[i].Length; j++) {
                // Uses the same anchor arithmetic as Build: (chip.xi_, chip.yi_) is the
                // bottom-right cell.
                int xx = chip.xi_ - (model.structure_[i].Length - 1);
                int yy = chip.yi_ - (model.structure_.Length - 1);
                xx += j;
                yy += i;
                MapChip c = apdat_.map_.mapchips_[yy][xx];
                if (c.structBuilding_ != null)
                apdat_.map_.buildings_.RemoveElement(c.structBuilding_);
                Building building = c.GetBuilding();
                if (building != null) {
                    building.DestructEnd();
                } else {
                    c.DestructEnd();
                }
            }
        }
        if (!loading_) {
            UpdateAroundCombination();
            UpdateSpringEfficacy(true);
            UpdateMood(true);
            UpdateAffinity(true);
            UpdateRoomPopularity(true);
            UpdateEntranceLink(true);
        }
    }

    /// <summary>
    /// Static scratch rectangle, shared by every Map instance.
    /// </summary>
    private static int[] getRouteMapDFS_tmp = new int[4];

    /// <summary>
    /// Computes full reach from (xi, yi) with no step limit, into the shared routeMap_.
    /// </summary>
    public int[][][] GetRouteMapDFS(int xi, int yi, bool lotOnly) {
        return GetRouteMapDFS(xi, yi, int.MaxValue, null, lotOnly);
    }

    /// <summary>
    /// Builds a breadth-first reach map from (xi, yi), one ring at a time. Each reached cell's
    /// NODE_COST is its step count times ONE_STEP_COST, and NODE_FROM_X/Y point back toward the
    /// start. Unreached cells keep int.MaxValue. nodeMap defaults to routeMap_.
    /// </summary>
    public int[][][] GetRouteMapDFS(int xi, int yi, int max, int[][][] nodeMap, bool lotOnly) {
        int xn = GetWidthNum();
        int yn = GetHeightNum();
        if (nodeMap == null) {
            if (routeMap_ == null) {
                routeMap_ = JTool.MakeArray<int[][][]>(yn, xn, AppData.NODE_END);
            }
            nodeMap = routeMap_;
        }

        for (int y = 0; y < yn; y++) {
            for (int x = 0; x < xn; x++) {
                int[] node = nodeMap[y][x];
                node[AppData.NODE_COST] = int.MaxValue;
                node[AppData.NODE_X] = x;
                node[AppData.NODE_Y] = y;
                node[AppData.NODE_FROM_X] = -1;
                node[AppData.NODE_FROM_Y] = -1;
                node[AppData.NODE_FIX] = 0;
            }
        }
        nodeMap[yi][xi][AppData.NODE_COST] = 0;
        nodeMap[yi][xi][AppData.NODE_FIX] = 1;
        // node_cost is the number of the ring being written; the start is ring 0.
        int node_cost = 1;

        routeQueueIndex_ = 0;
        routeQueue_[routeQueueIndex_] = nodeMap[yi][xi];
        routeQueueSize_ = 1;
        // Search bounds are the lot, inclusive on all sides. Unless lotOnly is set, they widen to
        // cover every sidewalk appear point, so ResetSideWalk must have run.
        int[] rect = getRouteMapDFS_tmp;
        rect[0] = lotLeft_;
        rect[1] = lotTop_;
        rect[2] = lotRight_;
        rect[3] = lotBottom_;

        if (!lotOnly) {
            for (int i = 0; i < appearPoints_.Length; i++) {
                for (int j = 0; j < appearPoints_[i].Length; j++) {
                    int[] sideWalkPoint = appearPoints_[i][j];
                    if (sideWalkPoint[0] < rect[0]) {
                        rect[0] = sideWalkPoint[0];
                    }
                    if (sideWalkPoint[0] > rect[2]) {
                        rect[2] = sideWalkPoint[0];
                    }
                    if (sideWalkPoint[1] < rect[1]) {
                        rect[1] = sideWalkPoint[1];
                    }
                    if (sideWalkPoint[1] > rect[3]) {
                        rect[3] = sideWalkPoint[1];
                    }
                }
            }
        }

        while (routeQueueSize_ > 0) {
            // Fixes the frontier size first, so only this ring is processed before node_cost
            // grows.
            int size = routeQueueSize_;
            for (int k = 0; k < size; k++) {
                int[] top = routeQueue_[routeQueueIndex_];
                routeQueueIndex_ = (routeQueueIndex_ + 1) % routeQueue_.Length;
                routeQueueSize_--;
                // The popped cell's GetBuilding(true) lets the walk move between cells of the same
                // building even when they are not walkable.
                Building building = apdat_.map_.mapchips_[top[AppData.NODE_Y]][top[AppData.NODE_X]].GetBuilding(true);
                for (int i = 0; i < AppData.DIRECT1.Length; i++) {
                    int nodeX = top[AppData.NODE_X] + AppData.DIRECT1[i][0];
                    int nodeY = top[AppData.NODE_Y] + AppData.DIRECT1[i][1];
                    if (nodeX < rect[0] || rect[2] < nodeX || nodeY < rect[1] || rect[3] < nodeY) {
                        continue;
                    }
                    int[] next = nodeMap[nodeY][nodeX];
                    // Fixed cells are never revisited, so the first ring that reaches a cell sets
                    // its cost.
                    if (next[AppData.NODE_FIX] == 1) {
                        continue;
                    }
                    MapChip mapChip = mapchips_[nodeY][nodeX];
                    ChipModel model = mapChip.GetModel();
                    // A cell is entered if it is the c3 cell, or if its model has FLAG_WALK and it
                    // is not under construction, or if it belongs to the same building as the cell
                    // just left.
                    bool unhit = (c3xi_ == nodeX && c3yi_ == nodeY)
                        || (model != null && BitUtil.Check(model.flag_, ChipModel.FLAG_WALK) && !mapChip.IsConstructing());
                    if (!unhit && building != null && mapChip.GetBuilding(true) == building) {
                        unhit = true;
                    }
                    if (unhit) {
                        next[AppData.NODE_FROM_X] = top[AppData.NODE_X];
                        next[AppData.NODE_FROM_Y] = top[AppData.NODE_Y];
                        next[AppData.NODE_COST] = node_cost * ONE_STEP_COST;
                        next[AppData.NODE_FIX] = 1;
                        routeQueue_[(routeQueueIndex_ + routeQueueSize_) % routeQueue_.Length] = next;
                        routeQueueSize_++;
                    } else {
                        // A blocked cell is fixed too, so no later ring retries it from another
                        // neighbour, even one in the same building.
                        next[AppData.NODE_FIX] = 1;
                    }
                }
            }
            node_cost++;
            // max caps the number of rings. With max 3 the loop stops after rings 1 and 2 (costs
            // 10 and 20), leaving cells three or more steps away at int.MaxValue.
            if (node_cost >= max) {
                break;
            }
        }
        // A start that is not walkable is set back to int.MaxValue so it does not read as reached
        // at cost 0.
        if (!mapchips_[yi][xi].Check(ChipModel.FLAG_WALK)) {
            nodeMap[yi][xi][AppData.NODE_COST] = int.MaxValue;
        }
        return nodeMap;
    }

    /// <summary>
    /// These overloads pass -1 for "no target" or "no preferred first direction".
    /// </summary>
    public int[][][] GetRouteMap(int xi, int yi) {
        return GetRouteMap(xi, yi, -1, -1, -1, false);
    }

    public int[][][] GetRouteMap(int xi, int yi, int priorityDir) {
        return GetRouteMap(xi, yi, -1, -1, priorityDir, false);
    }

    public int[][][] GetRouteMap(int xi1, int yi1, int xi2, int yi2) {
        return GetRouteMap(xi1, yi1, xi2, yi2, -1, false);
    }

    public int[][][] GetRouteMap(int xi1, int yi1, int xi2, int yi2, bool force) {
        return GetRouteMap(xi1, yi1, xi2, yi2, -1, force);
    }

    public int[][][] GetRouteMap(int xi1, int yi1, int xi2, int yi2, int priorityDir) {
        return GetRouteMap(xi1, yi1, xi2, yi2, priorityDir, false);
    }

    /// <summary>
    /// Runs the best-first search. With force and a target, if AppData.GetNearNeighborNode returns
    /// null for the result, it reruns once in C3TYPE_FORCE mode, where cells without FLAG_WALK are
    /// passable at a cost. The finally resets every c3 field, so settings made before the call last
    /// for this call only.
    /// </summary>
    public int[][][] GetRouteMap(int xi1, int yi1, int xi2, int yi2, int priorityDir, bool force) {
        try {
            int[][][] map = _getRouteMap(xi1, yi1, xi2, yi2, priorityDir);
            if (force && xi2 != -1 && yi2 != -1) {
                int[] node = apdat_.GetNearNeighborNode(map, xi2, yi2);
                if (node == null) {
                    c3Type_ = C3TYPE_FORCE;
                    map = _getRouteMap(xi1, yi1, xi2, yi2, priorityDir);
                }
            }
            return map;
        } finally {
            c3Type_ = C3TYPE_DEFAULT;
            c3xi_ = -1;
            c3yi_ = -1;
            c3PriorityIndoor_ = false;
        }
    }

    /// <summary>
    /// Runs a best-first search from (xi1, yi1) over routeMap_. NODE_COST is the cost so far, and
    /// NODE_HCOST adds a Manhattan estimate to (xi2, yi2), or 0 with no target. The queue stays
    /// sorted by NODE_HCOST. The search stops on reaching the target, when the queue empties, or
    /// when the head's cost is infinite.
    /// </summary>
    private int[][][] _getRouteMap(int xi1, int yi1, int xi2, int yi2, int priorityDir) {
        int xn = GetWidthNum();
        int yn = GetHeightNum();
        if (routeMap_ == null) {
            routeMap_ = JTool.MakeArray<int[][][]>(yn, xn, AppData.NODE_END);
        }

        for (int y = 0; y < yn; y++) {
            for (int x = 0; x < xn; x++) {
                int[] node = routeMap_[y][x];
                node[AppData.NODE_COST] = int.MaxValue;
                node[AppData.NODE_HCOST] = int.MaxValue;
                node[AppData.NODE_X] = x;
                node[AppData.NODE_Y] = y;
                node[AppData.NODE_FROM_X] = -1;
                node[AppData.NODE_FROM_Y] = -1;
                node[AppData.NODE_FIX] = 0;
                node[AppData.NODE_QUEUE] = 0;
            }
        }
        routeMap_[yi1][xi1][AppData.NODE_COST] = 0;
        routeMap_[yi1][xi1][AppData.NODE_HCOST] = 0;

        routeQueueIndex_ = 0;
        routeQueue_[routeQueueIndex_] = routeMap_[yi1][xi1];
        routeQueueSize_ = 1;
        MapChip firstMapChip = apdat_.map_.mapchips_[yi1][xi1];

        int[] rect = _getRouteMap_tmp;
        rect[0] = 0;
        rect[1] = 0;
        rect[2] = mapchips_[0].Length - 1;
        rect[3] = mapchips_.Length - 1;
        // When start and target share a building, the search is confined to that building's
        // rectangle, anchored at its bottom-right cell.
        if (xi2 != -1) {
            Building firstBuilding = mapchips_[yi1][xi1].GetBuilding(true);
            Building building = mapchips_[yi2][xi2].GetBuilding(true);
            if (firstBuilding != null) {
                if (firstBuilding == building) {
                    ChipModel model = firstBuilding.GetModel();
                    rect[0] = firstBuilding.xi_ - (model.GetWidthNum() - 1);
                    rect[1] = firstBuilding.yi_ - (model.GetHeightNum() - 1);
                    rect[2] = firstBuilding.xi_;
                    rect[3] = firstBuilding.yi_;
                }
            }
        }

        while (routeQueueSize_ > 0) {
            int[] top = routeQueue_[routeQueueIndex_];
            routeQueueIndex_ = (routeQueueIndex_ + 1) % routeQueue_.Length;
            routeQueueSize_--;
            // NODE_FIX is set on pop but never checked on neighbours, so a node can be improved
            // and queued again later.
            top[AppData.NODE_QUEUE] = 0;
            top[AppData.NODE_FIX] = 1;
            if (top[AppData.NODE_COST] == int.MaxValue) {
                break;
            }
            // Returning here skips the non-walkable-start adjustment at the end.
            if (xi2 == top[AppData.NODE_X] && yi2 == top[AppData.NODE_Y]) {
                return routeMap_;
            }
            Building targetBuilding = null;
            Building firstBuilding = null;
            if (xi1 != -1) {
                firstBuilding = mapchips_[yi1][xi1].GetBuilding();
            }
            if (xi2 != -1) {
                targetBuilding = mapchips_[yi2][xi2].GetBuilding();
            }
            for (int i = 0; i < AppData.DIRECT3.Length; i++) {
                int nodeX = top[AppData.NODE_X] + AppData.DIRECT3[i][0];
                int nodeY = top[AppData.NODE_Y] + AppData.DIRECT3[i][1];
                if (nodeX < rect[0] || rect[2] < nodeX || nodeY < rect[1] || rect[3] < nodeY) {
                    continue;
                }
                Building building = mapchips_[nodeY][nodeX].GetBuilding();
                int node_cost;
                // Steps into a cell of the start's or the target's building cost a flat
                // ONE_STEP_COST whatever GetNodeCost would say. This lets a route leave or enter a
                // building through cells that are not walkable.
                if ((firstBuilding != null && firstBuilding == building)
                    || (targetBuilding != null && targetBuilding == building)) {
                    node_cost = top[AppData.NODE_COST] + ONE_STEP_COST;
                } else {
                    node_cost = GetNodeCost(nodeX, nodeY, top);
                    if (node_cost == int.MaxValue) {
                        continue;
                    }
                    // When the start lies in a structure, steps within that same structure cost a
                    // fifth, using integer division: 10 becomes 2 and 51 becomes 10.
                    if (firstMapChip.parentXi_ != -1) {
                        if (firstMapChip.parentXi_ == apdat_.map_.mapchips_[nodeY][nodeX].parentXi_
                            && firstMapChip.parentYi_ == apdat_.map_.mapchips_[nodeY][nodeX].parentYi_) {
                            node_cost /= 5;
                        }
                    }
                    node_cost += top[AppData.NODE_COST];
                }
                // On the first step only, directions other than priorityDir cost 1 more, so
                // between equal paths the route starts in the preferred direction.
                if (priorityDir != -1 && top[AppData.NODE_FROM_X] == -1
                    && AppData.DIRECT3_DIR[i] != priorityDir) {
                    node_cost += 1;
                }
                int hcost = 0;
                if(xi2 != -1) {
                    int difx = nodeX - xi2;
                    if (difx < 0) {
                        difx = -difx;
                    }
                    int dify = nodeY - yi2;
                    if (dify < 0) {
                        dify = -dify;
                    }
                    // For example, a node at (3,4) with the target at (6,2) gives (3+2)*10 = 50.
                    hcost = (difx + dify) * ONE_STEP_COST;
                }
                int[] node = routeMap_[nodeY][nodeX];
                // The comparison is <=, so a later path of equal total replaces the recorded
                // parent.
                if (node_cost + hcost <= node[AppData.NODE_HCOST]) {
                    node[AppData.NODE_FROM_X] = top[AppData.NODE_X];
                    node[AppData.NODE_FROM_Y] = top[AppData.NODE_Y];
                    node[AppData.NODE_COST] = node_cost;
                    node[AppData.NODE_HCOST] = node_cost + hcost;

                    // Inserts by sorting from the tail: entries with a larger NODE_HCOST shift
                    // back one slot, and ties stay behind existing equals. [20,30,40] plus 30
                    // becomes [20,30,30,40]. A node already in the queue keeps its slot when its
                    // estimate drops.
                    if (node[AppData.NODE_QUEUE] == 0) {
                        int j = routeQueueSize_ - 1;
                        for (; j >= 0; j--) {
                            int[] queueElement = routeQueue_[(routeQueueIndex_ + j) % routeQueue_.Length];
                            if (node[AppData.NODE_HCOST] >= queueElement[AppData.NODE_HCOST]) {
                                break;
                            }
                            routeQueue_[(routeQueueIndex_ + j + 1) % routeQueue_.Length] = queueElement;
                        }
                        routeQueue_[(routeQueueIndex_ + j + 1) % routeQueue_.Length] = node;
                        routeQueueSize_++;

                        node[AppData.NODE_QUEUE] = 1;
                    }
                }
            }
        }
        // Only in default mode does a non-walkable start get int.MaxValue.
        if (c3Type_ == C3TYPE_DEFAULT) {
            if (!mapchips_[yi1][xi1].Check(ChipModel.FLAG_WALK)) {
                routeMap_[yi1][xi1][AppData.NODE_COST] = int.MaxValue;
            }
        }
        return routeMap_;
    }

    /// <summary>
    /// Returns the step cost into (x, y) given the node being left. Cells with no model are
    /// impassable. SKY mode and the c3 cell cost a flat ONE_STEP_COST. Otherwise DEFAULT requires
    /// FLAG_WALK and adds 1 on a turn, FORCE adds model.cost_ × 10 with no walk check, and other
    /// modes add nothing; the indoor penalty applies in every case.
    /// </summary>
    private int GetNodeCost(int x, int y, int[] from) {
        MapChip mapchip = mapchips_[y][x];
        ChipModel model = mapchip.GetModel();
        if (model == null) {
            return int.MaxValue;
        }
        if (c3Type_ != C3TYPE_SKY && !(x == c3xi_ && y == c3yi_)) {
            int cost = ONE_STEP_COST;
            switch (c3Type_) {
            case C3TYPE_DEFAULT:
                if (!BitUtil.Check(model.flag_, ChipModel.FLAG_WALK)) {
                    return int.MaxValue;
                }
                // Compares this step with the previous one. From (5,5), reached from (4,5), going
                // to (6,5) costs 10 and going to (5,6) costs 11. The start node has no previous
                // step, so it pays no turn cost.
                if (from[AppData.NODE_FROM_X] != -1 && from[AppData.NODE_FROM_Y] != -1) {
                    if (x - from[AppData.NODE_X] != from[AppData.NODE_X] - from[AppData.NODE_FROM_X]
                        || y - from[AppData.NODE_Y] != from[AppData.NODE_Y] - from[AppData.NODE_FROM_Y]) {
                        cost++;
                    }
                }
                break;
            case C3TYPE_FORCE:
                cost += model.cost_ * ONE_STEP_COST;
                break;
            }
            // A cell whose indoor flag does not match c3PriorityIndoor_ costs 40 more. An indoor
            // turn in default mode without priority costs 10+1+40 = 51.
            if (model.Check(ChipModel.FLAG_INDOOR)) {
                if (!c3PriorityIndoor_) {
                    cost += ONE_STEP_COST * 4;
                }
            } else if (c3PriorityIndoor_) {
                cost += ONE_STEP_COST * 4;
            }
            return cost;
        }
        return ONE_STEP_COST;
    }

    /// <summary>
    /// Manhattan distance times ONE_STEP_COST, the same formula _getRouteMap computes inline.
    /// </summary>
    private int GetHeuristicCost(int x1, int y1, int x2, int y2) {
        int difx = x1 - x2;
        if (difx < 0) {
            difx = -difx;
        }
        int dify = y1 - y2;
        if (dify < 0) {
            dify = -dify;
        }
        return (difx + dify) * ONE_STEP_COST;
    }

    /// <summary>
    /// Returns every building whose model has the given flag, gathered from modelTable_ by model
    /// id. Results are cached per flag in cache_ until UpdateModelTable clears it, and repeated
    /// calls return the same array object.
    /// </summary>
    public Building[] GetMapChips(int flag) {
        for (int i = 0; i < cache_.Size(); i++) {
            object[] cache = (object[])cache_.ElementAt(i);
            if (((JInteger)cache[0]).IntValue() == flag) {
                return (Building[])cache[1];
            }
        }
        Vector v = new Vector();
        for (int i = 0; i < apdat_.chipModels_.Length; i++) {
            ChipModel model = apdat_.chipModels_[i];
            if (model == null) {
                continue;
            }
            if (!model.Check(flag)) {
                continue;
            }
            for (int j = 0; j < modelTable_[i].Size(); j++) {
                v.AddElement(modelTable_[i].ElementAt(j));
            }
        }
        Building[] cs = apdat_.BuildingVectorToArray(v);
        cache_.AddElement(new object[]{new JInteger(flag), cs});
        return cs;
    }

    /// <summary>
    /// Converts the type's list on every call, as of the last UpdateModelTable.
    /// </summary>
    public Building[] GetTypeMapChips(int type) {
        return apdat_.BuildingVectorToArray(modelTypeTable_[type]);
    }

    /// <summary>
    /// All four bounds are inclusive here, unlike UpdateMood's loop, which stops before lotRight_
    /// and lotBottom_.
    /// </summary>
    public bool CheckLot(int xi, int yi) {
        return lotTop_ <= yi && yi <= lotBottom_ && lotLeft_ <= xi && xi <= lotRight_;
    }

    /// <summary>
    /// Checks x against the given row's own length, so rows of different widths are handled.
    /// </summary>
    public bool CheckDataRange(int xi, int yi) {
        if (0 <= yi && yi < mapchips_.Length) {
            return (0 <= xi && xi < mapchips_[yi].Length);
        }
        return false;
    }

    public void ClearCache() {
        cache_.RemoveAllElements();
    }

    /// <summary>
    /// Converts screen coordinates to a cell through AppData.GetCellLocation and returns null
    /// outside the grid.
    /// </summary>
    public MapChip GetMapChip(float x, float y) {
        int[] xy = apdat_.GetCellLocation((int)x, (int)y);
        if (CheckDataRange(xy[0], xy[1])) {
            return mapchips_[xy[1]][xy[0]];
        }
        return null;
    }

    /// <summary>
    /// Scratch array returned by GetStructRect; each call overwrites it.
    /// </summary>
    private int[] getStructRect_tmp = new int[4];

    /// <summary>
    /// Only recomputes the view rectangle and appear points from the current lot bounds; it does
    /// not change the bounds.
    /// </summary>
    public void PurchaseLot() {
        UpdateViewRange();
    }

    /// <summary>
    /// Returns {left, top, right, bottom}, inclusive, for the structure containing (xi, yi),
    /// measured from its building at the bottom-right anchor. Returns null when the cell has no
    /// structure building. The returned array is shared scratch.
    /// </summary>
    public int[] GetStructRect(int xi, int yi) {
        MapChip mapchip = mapchips_[yi][xi];
        Building building = mapchip.GetStructBuilding();
        if (building == null) {
            return null;
        }
        ChipModel model = building.GetModel();
        getStructRect_tmp[0] = building.xi_ - (model.structure_[0].Length - 1);
        getStructRect_tmp[2] = building.xi_;
        getStructRect_tmp[1] = building.yi_ - (model.structure_.Length - 1);
        getStructRect_tmp[3] = building.yi_;
        return getStructRect_tmp;
    }

    /// <summary>
    /// rect is used without a null check, so (xi, yi) must lie inside a structure.
    /// </summary>
    public Building[] GetStructMapChips(int flag, int xi, int yi) {
        Vector v = new Vector();
        int[] rect = GetStructRect(xi, yi);
        for (int y = rect[1]; y <= rect[3]; y++) {
            for (int x = rect[0]; x <= rect[2]; x++) {
                Building building = mapchips_[y][x].GetBuilding();
                if (building != null) {
                    if (building.Check(flag)) {
                        v.AddElement(building);
                    }
                }
            }
        }
        return apdat_.BuildingVectorToArray(v);
    }

    /// <summary>
    /// Same scan as GetStructMapChips, but matches model type_ instead of a flag.
    /// </summary>
    public Building[] GetStructTypeMapChips(int type, int xi, int yi) {
        Vector v = new Vector();
        int[] rect = GetStructRect(xi, yi);
        for (int y = rect[1]; y <= rect[3]; y++) {
            for (int x = rect[0]; x <= rect[2]; x++) {
                Building building = mapchips_[y][x].GetBuilding();
                if (building != null) {
                    if (building.GetModel().type_ == type) {
                        v.AddElement(building);
                    }
                }
            }
        }
        return apdat_.BuildingVectorToArray(v);
    }

    /// <summary>
    /// Reads structBuilding_ from the parent anchor cell; returns null for cells with no parent.
    /// </summary>
    public Building GetStructBuilding(int xi, int yi) {
        MapChip mapchip = mapchips_[yi][xi];
        if (mapchip.parentXi_ == -1) {
            return null;
        }
        mapchip = mapchips_[mapchip.parentYi_][mapchip.parentXi_];
        return mapchip.structBuilding_;
    }

    public int GetStructVisitorNum(int xi, int yi) {
        return GetStructVisitorNum(xi, yi, null);
    }

    /// <summary>
    /// Counts customers, other than exclude, whose visit_ cell has the same parent anchor as (xi,
    /// yi), meaning it lies in the same structure.
    /// </summary>
    public int GetStructVisitorNum(int xi, int yi, Human exclude) {
        MapChip mapchip = mapchips_[yi][xi];
        if (mapchip.parentXi_ == -1) {
            return 0;
        }
        mapchip = mapchips_[mapchip.parentYi_][mapchip.parentXi_];
        int num = 0;
        for (int i = 0; i < apdat_.humans_.Size(); i++) {
            Human human = (Human)apdat_.humans_.ElementAt(i);
            if (human.type_ != Human.TYPE_CUSTOMER) {
                continue;
            }
            if (human.visit_ == null) {
                continue;
            }
            if (human == exclude) {
                continue;
            }
            MapChip visitMapChip = apdat_.map_.mapchips_[human.visit_.yi_][human.visit_.xi_];
            if (visitMapChip.parentXi_ == mapchip.xi_ && visitMapChip.parentYi_ == mapchip.yi_) {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// The same count, restricted to customers with FLAG_NUDE set.
    /// </summary>
    public int GetBathVisitorNum(int xi, int yi, Human exclude) {
        MapChip mapchip = mapchips_[yi][xi];
        if (mapchip.parentXi_ == -1) {
            return 0;
        }
        mapchip = mapchips_[mapchip.parentYi_][mapchip.parentXi_];
        int num = 0;
        for (int i = 0; i < apdat_.humans_.Size(); i++) {
            Human human = (Human)apdat_.humans_.ElementAt(i);
            if (human.type_ != Human.TYPE_CUSTOMER) {
                continue;
            }
            if (human.visit_ == null) {
                continue;
            }
            if (human == exclude) {
                continue;
            }
            if (!BitUtil.Check(human.flag_, Human.FLAG_NUDE)) {
                continue;
            }
            MapChip visitMapChip = apdat_.map_.mapchips_[human.visit_.yi_][human.visit_.xi_];
            if (visitMapChip.parentXi_ == mapchip.xi_ && visitMapChip.parentYi_ == mapchip.yi_) {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// For each sidewalk group and lane, walks from SIDEWALK_START in the group's direction while
    /// the next cell is on the grid and its marker box lies outside the view rectangle. The point
    /// stays at the last such cell: group 0 lane 0 starts at (0,34) and moves +x until the
    /// following cell would be visible.
    /// </summary>
    public void ResetSideWalk() {
        appearPoints_ = new int[SIDEWALK_START.Length][][];
        for (int i = 0; i < appearPoints_.Length; i++) {
            appearPoints_[i] = JTool.MakeArray<int[][]>(SIDEWALK_START[i].Length, 2);
            for (int j = 0; j < appearPoints_[i].Length; j++) {
                int[] sideWalkXy = appearPoints_[i][j];
                sideWalkXy[0] = SIDEWALK_START[i][j][0];
                sideWalkXy[1] = SIDEWALK_START[i][j][1];
                for (int l = 0; ; l++) {
                    int x = sideWalkXy[0] + SIDEWALK_DIRECT[i][0];
                    int y = sideWalkXy[1] + SIDEWALK_DIRECT[i][1];
                    if (!CheckDataRange(x, y)) {
                        break;
                    }
                    // The marker point is the cell's isometric position offset by STEP_X and
                    // STEP_Y. The box tested is 16 wide and 30 tall, ends at that point and is
                    // centred on it horizontally.
                    int isoX = apdat_.GetIsometricX(x, y) + STEP_X;
                    int isoY = apdat_.GetIsometricY(x, y) + STEP_Y;
                    if (BririlinMath.CheckHitRect(isoX - 8, isoY - 30, 16, 30, viewX_, viewY_, viewW_, viewH_)) {
                        break;
                    }
                    sideWalkXy[0] = x;
                    sideWalkXy[1] = y;
                }
            }
        }
    }
}

}
