/*
 * Queues drawable items (speech balloons, people, map chips, lanterns, bars and plain sprites)
 * into a reusable pool with InsertGameObject, then draws them in insertion order with
 * DrawZSortObjects. Each item's stored depth is passed to the mesh manager before it is drawn, and
 * the mesh manager is set back to front depth at the end. Chip items use DrawChipModel and
 * DrawLantern, which share the same seasonal-resource selection: a sprite number at or above ZLOW
 * selects resChipSeason_, and the number modulo ZLOW is the index. The remaining methods are game
 * helpers: popularity and customer counts, reward and investment bookkeeping, the lodging log,
 * trophy shine effects, tiled drawing and a temporary scaled render setup.
 */
namespace main {
    public partial class AppData : bririlin.unity.ui.SaveRecorder {
        /// <summary>
        /// Writes one entry into the next pool row. Rows are reused, so every field is written on
        /// each call rather than cleared. When the pool is full it grows by 20 rows.
        /// </summary>
        public void InsertGameObject(int type, int id, float depth, int seb, int frame, int x, int y, bool dark, int layer) {
            int[][] pool;
            if (gameObjectPoolIndex_ >= gameObjectPool_.Length) {
                pool = new int[gameObjectPool_.Length + 20][];
                // Copies the existing row references into the larger array; only the new tail rows
                // need allocating below.
                java.lang.JSystem.Arraycopy((object) gameObjectPool_, 0, (object) pool, 0, gameObjectPool_.Length);
                for (
                int
                 i = gameObjectPool_.Length;i < pool.Length;i++){
                pool[i] = new int[GOBJP_END];
                }
                gameObjectPool_ = pool;
                }
                int[]
            data = gameObjectPool_[gameObjectPoolIndex_];
            data[GOBJP_TYPE] = type;
            data[GOBJP_ID] = id;
            // Depth is doubled and stored as an int so half steps survive, for example 1.5 becomes
            // 3. The 0.01 keeps values like 2.4999 from truncating down, giving 5 instead of 4.
            data[GOBJP_DEPTH] = (int) (depth * 2 + 0.01f);
            data[GOBJP_SEB] = seb;
            data[GOBJP_FRAME] = frame;
            data[GOBJP_X] = x;
            data[GOBJP_Y] = y;
            data[GOBJP_DARK] = dark ? 1 : 0;
            data[GOBJP_LAYER] = layer;
            // gameObjectPoolIndex_ is both the count of live entries and the next row to fill;
            // rows past it hold stale data that DrawZSortObjects never reads.
            gameObjectPoolIndex_++;
            }
            /// <summary>
            /// Draws every queued type on screen by passing GOBJTYPEBITS_ALL.
            /// </summary>
            public void DrawZSortObjects(bririlin.unity.ui.Graphics g){DrawZSortObjects(g, false, GOBJTYPEBITS_ALL);
        }
        public void DrawZSortObjects(bririlin.unity.ui.Graphics g, bool offscreen){DrawZSortObjects(g, offscreen, GOBJTYPEBITS_ALL);
        }
        /// <summary>
        /// Draws pool entries 0 to gameObjectPoolIndex_-1, applying each entry's depth first.
        /// typeBits is a mask in which bit n enables items of type n, and every case tests it
        /// before drawing.
        /// </summary>
        public void DrawZSortObjects(bririlin.unity.ui.Graphics g, bool offscreen, int typeBits) {
            game.Human human = null;
            data.Character c = null;
            // True whenever the graphics object is not in plain render mode (operator 0 at full
            // ratio 255). In that mode workers, dark people and group customers are skipped.
            bool renderFilter = !(g.GetRenderModeOperator() == 0 && g.GetRenderModeSrcRatio() == 255);
            int gameWidth = frmGame_.GetGameWidth();
            bririlin.unity.graphics.MeshManager mm = g.GetMeshManager();
            for (
            int
             i = 0;i < gameObjectPoolIndex_;i++){
            int[]
            go = gameObjectPool_[i];
            bool dark = go[GOBJP_DARK] == 1;
            int gotype = go[GOBJP_TYPE];
            // Depth comes from the pool entry, so visual layering follows the stored depth rather
            // than loop order.
            mm.SetDepth(go[GOBJP_DEPTH], false);
            switch (
            gotype)
            {
                case 0:
            {
                if (!bririlin.unity.util.BitUtil.Check(typeBits, 1 << gotype))
                {
                    break;
                }
                // For type 0, the FRAME field fills the argument that case 9 fills with
                // FUKIDASHI_LODGING_NEXT, and ID fills the argument that case 9 fills with the
                // frame.
                DrawFukidashi(g, go[GOBJP_X], go[GOBJP_Y], go[GOBJP_FRAME], go[GOBJP_ID], 0);
                break;
            }
                                case 1:
            {
                if (!bririlin.unity.util.BitUtil.Check(typeBits, 1 << gotype))
                {
                    break;
                }
        // For people, the ID field is an index into humans_.
        human = (game.Human) humans_.ElementAt(go[GOBJP_ID]);
        c = human.GetCharacter();
        if (renderFilter) {
            if (human.type_ == game.Human.TYPE_WORKER || dark) {
                break;
            }
        }
        if (renderFilter && c.CheckGroupCustomer()) {
            break;
        }
        // Dark items are drawn at ratio 128, and the ratio is reset to 255 afterwards so later
        // entries draw normally.
        if (dark) {
            g.SetRenderMode(0, 128, 0);
        }
        DrawHuman(g, go[GOBJP_X], go[GOBJP_Y], go[GOBJP_SEB], go[GOBJP_FRAME], human);
        // A person visiting a bath model also gets a towel sprite 10 pixels above their position.
        if (human.state_ == game.Human.STATE_VISIT && human.visit_ != null && human.visit_.GetModel(true).type_ == data.ChipModel.TYPE_BATH) {
            resGame_.DrawSeb(g, go[GOBJP_X], go[GOBJP_Y] - 10, RESGAME_SEB_TOWEL, 0);
        }
        if (dark) {
            g.SetRenderMode(0, 255, 0);
        }
        break;
        }
                                case 3:
            case 2:
            {
                if (!bririlin.unity.util.BitUtil.Check(typeBits, 1 << gotype))
                {
                    break;
                }
                bririlin.unity.ui.ResourceManager rsm = resChip_;
                // An ID of -1 marks a raw sprite with no chip model. LAYER -1 draws all of the
                // frame's layers; any other value draws that single layer.
                if (go[GOBJP_ID] == -1)
                {
                    if (go[GOBJP_SEB] >= ZLOW)
                    {
                        rsm = resChipSeason_;
                    }
                    if (go[GOBJP_LAYER] == -1)
                    {
                        rsm.seb[go[GOBJP_SEB] % ZLOW].DrawFrame(g, go[GOBJP_X], go[GOBJP_Y], rsm.img, go[GOBJP_FRAME], -1);
                    }
                    else
                    {
                        rsm.seb[go[GOBJP_SEB] % ZLOW].DrawFrame(g, go[GOBJP_X], go[GOBJP_Y], rsm.img, go[GOBJP_FRAME], go[GOBJP_LAYER]);
                    }
                }
                else
                {
        // Chip IDs pack the model index times 10000, so ID 123456 selects model 12.
        int modelId = go[GOBJP_ID] / 10000;
        data.ChipModel model = chipModels_[modelId];
        if (dark) {
            g.SetRenderMode(0, 128, 0);
        }
        if (go[GOBJP_SEB] >= ZLOW) {
            rsm = resChipSeason_;
        }
        bririlin.unity.ui.Seb seb = rsm.seb[go[GOBJP_SEB] % ZLOW];
        // Types 2 and 3 split one chip between two draw passes. Type 3 draws the non-solid or
        // lower part, and type 2 draws the solid layers or the upper part.
        if (gotype == 3) {
            // Models flagged LOWEST are drawn whole in the type 3 pass.
            if (model.Check(data.ChipModel.FLAG_LOWEST)) {
                seb.DrawFrame(g, go[GOBJP_X], go[GOBJP_Y], rsm.img, go[GOBJP_FRAME], -1);
            } else if (model.solidLayers_.Length == 0) {
                // With no solid layers listed, type 3 draws every layer except the last. It then
                // draws the last layer clipped to the strip starting at STEP_Y-6 below the anchor,
                // 240 pixels tall.
                for (int j = 0; j < seb.GetLayersNum() - 1; j++) {
                    seb.DrawFrame(g, go[GOBJP_X], go[GOBJP_Y], rsm.img, go[GOBJP_FRAME], j);
                }
                g.PushImageClip(go[GOBJP_X] - gameWidth / 2, go[GOBJP_Y] + game.Map.STEP_Y - 6, gameWidth, 240);
                seb.DrawFrame(g, go[GOBJP_X], go[GOBJP_Y], rsm.img, go[GOBJP_FRAME], seb.GetLayersNum() - 1);
                g.PopImageClip();
            } else {
                // drawZObjects_tmp is scratch storage that must hold at least GetLayersNum()
                // entries. Every solidLayers_ value must be a valid layer index.
                bool[] solids = drawZObjects_tmp;
                for (int j = 0; j < seb.GetLayersNum(); j++) {
                    solids[j] = false;
                }
                for (int j = 0; j < model.solidLayers_.Length; j++) {
                    solids[model.solidLayers_[j]] = true;
                }
                for (int j = 0; j < seb.GetLayersNum(); j++) {
                    if (!solids[j]) {
                        seb.DrawFrame(g, go[GOBJP_X], go[GOBJP_Y], rsm.img, go[GOBJP_FRAME], j);
                    }
                }
            }
        }
        else if (model.solidLayers_.Length == 0) {
            // Type 2 with no solid layers draws the last layer clipped to everything above the
            // same line that type 3 starts from, so together the two passes cover it once.
            g.PushImageClip(go[GOBJP_X] - gameWidth / 2, 0, gameWidth, go[GOBJP_Y] + game.Map.STEP_Y - 6);
            seb.DrawFrame(g, go[GOBJP_X], go[GOBJP_Y], rsm.img, go[GOBJP_FRAME], seb.GetLayersNum() - 1);
            g.PopImageClip();
        } else {
            // Only the listed solid layers are drawn here, which complements the type 3 pass that
            // skipped them.
            for (int j = 0; j < model.solidLayers_.Length; j++) {
                seb.DrawFrame(g, go[GOBJP_X], go[GOBJP_Y], rsm.img, go[GOBJP_FRAME], model.solidLayers_[j]);
            }
        }
        if (dark) {
            g.SetRenderMode(0, 255, 0);
        }
                }
                break;
                }
                                case 6:
            {
                if (!bririlin.unity.util.BitUtil.Check(typeBits, 1 << gotype))
                {
                    break;
                }
        human = (game.Human) humans_.ElementAt(go[GOBJP_ID]);
        c = human.GetCharacter();
        
        // barY is where the change-of-satisfaction number is drawn. It is 6 above the anchor for
        // special characters and 1 above for others.
        int barY = go[GOBJP_Y] - 6;
        
        if (c.Check(data.Character.FLAG_SPECIAL)) {
            resCom_.DrawSeb(g, go[GOBJP_X], go[GOBJP_Y] - 1, RESCOM_SEB_BAR_BG, human.satisfactionFace_);
            // Satisfaction is scaled to per mille and capped at 1000. For example, 30 out of a
            // maximum of 60 gives 500.
            DrawSeb(g, go[GOBJP_X] - 12, go[GOBJP_Y] - 4, resCom_.seb[RESCOM_SEB_BAR], resCom_.img, BAR_SATISFACTION, ClampMax(human.satisfaction_ * 1000 / c.GetSatisfactionMax(), 1000), 1000);
            // A pass mark appears once satisfaction reaches the character's maximum.
            if (human.satisfaction_ >= c.GetSatisfactionMax()) {
                resCom_.DrawSeb(g, go[GOBJP_X] + 3, go[GOBJP_Y] - 11, RESCOM_SEB_PASS_MARK);
            }
        } else {
            resCom_.DrawSeb(g, go[GOBJP_X], go[GOBJP_Y] + 4, RESCOM_SEB_BAR_BG, BARBG_ESTIMATION);
            // Estimation is scaled against estimationMax_-1, so for a maximum of 5 an estimation
            // of 4 already fills the bar (4*1000/4 = 1000).
            DrawSeb(g, go[GOBJP_X] - 12, go[GOBJP_Y] + 1, resCom_.seb[RESCOM_SEB_BAR], resCom_.img, BAR_ESTIMATION, ClampMax(human.estimation_ * 1000 / (human.estimationMax_ - 1), 1000), 1000);
            barY = go[GOBJP_Y] - 1;
        }
        
        // Gains and losses use different number sprites. A loss is negated so the drawn figure is
        // always positive.
        if (human.addSatisfactionValue_ > 0) {
            DrawNumImage(g, RESCOM_SEB_NUM18, ";", human.addSatisfactionValue_, string.Empty, go[GOBJP_X] + 29, barY);
        }
        if (human.addSatisfactionValue_ < 0) {
            DrawNumImage(g, RESCOM_SEB_NUM19, ";", - human.addSatisfactionValue_, string.Empty, go[GOBJP_X] + 29, barY);
        }
        
        break;
        }
                
                
            case 8:
                if (!bririlin.unity.util.BitUtil.Check(typeBits, 1 << gotype)) {
                break;
                }
                break;
                
            case 7:
            {
                if (!bririlin.unity.util.BitUtil.Check(typeBits, 1 << gotype))
                {
                    break;
                }
        // A lantern entry with ID -1 draws nothing.
        if (go[GOBJP_ID] != -1) {
            DrawLantern(g, go[GOBJP_X], go[GOBJP_Y], go[GOBJP_SEB], go[GOBJP_FRAME]);
        }
        break;
        }
                
            case 4:
            {
                if (!bririlin.unity.util.BitUtil.Check(typeBits, 1 << gotype))
                {
                    break;
                }
        if (dark) {
            g.SetRenderMode(0, 128, 0);
        }
        // Type 4 draws a whole frame from resGame_, and type 5 below does the same from resCom_;
        // neither goes through a chip model.
        resGame_.seb[go[GOBJP_SEB]].DrawFrame(g, go[GOBJP_X], go[GOBJP_Y], resGame_.img, go[GOBJP_FRAME], -1);
        if (dark) {
            g.SetRenderMode(0, 255, 0);
        }
        break;
        }
                                case 5:
            {
                if (!bririlin.unity.util.BitUtil.Check(typeBits, 1 << gotype))
                {
                    break;
                }
        resCom_.seb[go[GOBJP_SEB]].DrawFrame(g, go[GOBJP_X], go[GOBJP_Y], resCom_.img, go[GOBJP_FRAME], -1);
        break;
        }
                                case 9:
            {
                if (!bririlin.unity.util.BitUtil.Check(typeBits, 1 << gotype))
                {
                    break;
                }
        human = (game.Human) humans_.ElementAt(go[GOBJP_ID]);
        // The balloon shows the person's lodgingDaysMax_ as its value.
        DrawFukidashi(g, go[GOBJP_X], go[GOBJP_Y], FUKIDASHI_LODGING_NEXT, go[GOBJP_FRAME], human.lodgingDaysMax_);
        break;
        }
            }
            }
            // Restores the mesh manager's front depth so later drawing is not left at the last
            // entry's depth.
            mm.SetDepthFront();
            }
            /// <summary>
            /// Draws a 4-pixel-high bar centred on (x, y) with a 1-pixel black border, a white
            /// background and an icon to its left. For example, w 20, value 7 and max 10 give a
            /// fill 14 pixels wide.
            /// </summary>
            public void DrawHumanBar(bririlin.unity.ui.Graphics g, int x, int y, int w, int seb, int value, int max, int color){int h = 4;
            resCom_.DrawSeb(g, x - w / 2 - 1 - 10, y - h / 2 - 1 - 2, seb, 0);
            g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(0, 0, 0));
            g.FillRect(x - w / 2 - 1, y - h / 2 - 1, w + 2, h + 2);
            g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(255, 255, 255));
            g.FillRect(x - w / 2, y - h / 2, w, h);
            // When value reaches max the bar is filled yellow and a FULL mark is added. This
            // branch also covers max 0 with value 0, so no division happens in that case.
            if (value < max) {
            int
             width = value * w / max;
             if (width > 0){
            g.SetColor(color);
            g.FillRect(x - w / 2, y - h / 2, width, h);
            }
            } else {
            g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(255, 255, 0));
            g.FillRect(x - w / 2, y - h / 2, w, h);
            resCom_.DrawSeb(g, x + 4, y - h / 2 + 1, RESCOM_SEB_FULL);
            }
            }
            /// <summary>
            /// Uses the model's own sprite frame, raised to at least 0.
            /// </summary>
            public void DrawChipModel(bririlin.unity.ui.Graphics g, data.ChipModel model, int x, int y, bool nightEnable){DrawChipModel(g, model, x, y, nightEnable, ClampMin(model.seb_, 0));
        }
        /// <summary>
        /// Draws every cell of a model's structure map at isometric positions, with night shading
        /// and per-chip decorations. Models with more than one cell use structureTest_ instead of
        /// structure_.
        /// </summary>
        public void DrawChipModel(bririlin.unity.ui.Graphics g, data.ChipModel model, int x, int y, bool nightEnable, int frame) {
            int[][] map = model.structure_;
            if (model.sizeWidth_ * model.sizeHeight_ > 1) {
                map = model.structureTest_;
            }
            // Shifts the origin so the passed (x, y) lands on the last cell. For cell (rows-1,
            // cols-1), the cx and cy formulas below cancel the shift exactly.
            x = x - (map[0].Length - 1) * game.Map.STEP_X + (map.Length - 1) * game.Map.STEP_X;
            y = y - (map[0].Length - 1) * game.Map.STEP_Y - (map.Length - 1) * game.Map.STEP_Y;
            bool night = nightEnable && CheckNightTime();
            for (int i = 0;i < map.Length;i++){
            for (
            int
             j = 0;j < map[i].Length;j++){
            int cx = x + j * game.Map.STEP_X - i * game.Map.STEP_X;
            int cy = y + j * game.Map.STEP_Y + i * game.Map.STEP_Y;
            data.ChipModel cm = chipModels_[map[i][j]];
            // At night, every cell is darkened except those flagged LIGHT.
            bool nightNow = night && !cm.Check(data.ChipModel.FLAG_LIGHT);
            if (nightNow) {
            g.SetRenderMode(0, 128, 0);
            }
            int chipFrame = cm.frame_;
            // The frame argument only overrides the cell's own frame when the map is a single
            // cell.
            if (map.Length * map[0].Length == 1) {
            chipFrame = frame;
            }
            bririlin.unity.ui.ResourceManager rsm = frmGame_.GetChipResource(cm);
            rsm.DrawSeb(g, cx, cy, cm.seb_ % ZLOW, chipFrame);
            if (cm.type_ == data.ChipModel.TYPE_BATHHOUSE) {
            // The H variants of the bathhouse use mat frames 4 or 5 and noren frames 2 or 3. The
            // other variants use mat frames 0–1 or 2–3 and noren frames 0–1, offset by the gender
            // data value.
            if (cm.id_ == CHIP_BATHHOUSE_MALE_H || cm.id_ == CHIP_BATHHOUSE_FEMALE_H) {
                int kaitaix = cx + 2;
                int kaitaiy = cy + 11;
                resGame_.DrawSeb(g, kaitaix + 28, kaitaiy - 14, RESGAME_SEB_MAT, 4 + cm.data_[data.ChipModel.DATA_BATHHOUSE_GENDER]);
                resGame_.DrawSeb(g, kaitaix, kaitaiy, RESGAME_SEB_BATHHOUSE00_NOREN, 2 + cm.data_[data.ChipModel.DATA_BATHHOUSE_GENDER]);
            }
            else {
            if (cm.id_ == CHIP_BATHHOUSE_MALE || cm.id_ == CHIP_BATHHOUSE_FEMALE) {
                resGame_.DrawSeb(g, cx + 12 - 2, cy - 3, RESGAME_SEB_MAT, 0 + cm.data_[data.ChipModel.DATA_BATHHOUSE_GENDER]);
            }
            if (cm.id_ == CHIP_LBATHHOUSE_MALE || cm.id_ == CHIP_LBATHHOUSE_FEMALE) {
                resGame_.DrawSeb(g, cx + 6, cy - 5, RESGAME_SEB_MAT, 2 + cm.data_[data.ChipModel.DATA_BATHHOUSE_GENDER]);
            }
                resGame_.DrawSeb(g, cx + 28, cy + 10, RESGAME_SEB_BATHHOUSE00_NOREN, cm.data_[data.ChipModel.DATA_BATHHOUSE_GENDER]);
            }
            }
            if (cm.type_ == data.ChipModel.TYPE_DINING) {
            int kaitaix1 = cx + game.Map.STEP_X - 3;
            int kaitaiy1 = cy + game.Map.STEP_Y - 4;
            resGame_.DrawSeb(g, kaitaix1, kaitaiy1, RESGAME_SEB_PAN, 0);
            }
            if (cm.id_ == CHIP_LOBBY_OUTCOUNTER) {
            int kaitaix2 = cx + 42 + 10 - 30 - 4;
            int kaitaiy2 = cy + 2 - 5 + 15 + 6;
            resGame_.DrawSeb(g, kaitaix2, kaitaiy2, RESGAME_SEB_LOBBY_PARTS, LOBBY_PARTS_DESK);
            }
            if (cm.id_ == CHIP_LOBBY_INCOUNTER) {
            // The inner counter chip is decorated with two standing waitress figures drawn through
            // DrawHuman.
            DrawHuman(g, cx + game.Map.STEP_X - 20 + game.Map.STEP_X, cy + game.Map.STEP_Y + 8 - cm.height_ - game.Map.STEP_Y, RESBODY_STAND_U, 0, game.Human.TYPE_WORKER, characters_[CHARA_WAITRESS], 0, 0, null);
            DrawHuman(g, cx + game.Map.STEP_X, cy + game.Map.STEP_Y + 4 - cm.height_, RESBODY_STAND_R, 0, game.Human.TYPE_WORKER, characters_[CHARA_WAITRESS], 0, 0, null);
            int kaitaix3 = cx + 33 + 10 - 3;
            int kaitaiy3 = cy + 14 - 5 + 3;
            resGame_.DrawSeb(g, kaitaix3, kaitaiy3, RESGAME_SEB_LOBBY_PARTS, LOBBY_PARTS_DESK2);
            resGame_.DrawSeb(g, kaitaix3, kaitaiy3, RESGAME_SEB_LOBBY_PARTS, LOBBY_PARTS_DESK3);
            int kaitaix4 = cx + 20 - 6;
            int kaitaiy4 = cy + 10 + 3;
            resGame_.DrawSeb(g, kaitaix4, kaitaiy4, RESGAME_SEB_LOBBY_PARTS, LOBBY_PARTS_TREE);
            }
            if (cm.id_ == CHIP_ESTHE_ROOM) {
            int kaitaix5 = cx + 20;
            int kaitaiy5 = cy + 8;
            resGame_.DrawSeb(g, kaitaix5, kaitaiy5, RESGAME_SEB_ESTHETICIAN_STAND, 0);
            int kaitaix6 = cx + 30 - 5;
            int kaitaiy6 = cy + 15 - 5;
            resGame_.DrawSeb(g, kaitaix6, kaitaiy6, RESGAME_SEB_ESTHE_BED, 0);
            }
            if (cm.id_ == CHIP_KITCHEN) {
            int kaitaix7 = cx + 24;
            int kaitaiy7 = cy + 10;
            resGame_.DrawSeb(g, kaitaix7, kaitaiy7, RESGAME_SEB_CHEF_STAND, 0);
            }
            if (cm.id_ == CHIP_SHOP_REGI) {
            int kaitaix8 = cx + 39;
            int kaitaiy8 = cy + 8;
            resGame_.DrawSeb(g, kaitaix8, kaitaiy8, RESGAME_SEB_CLERK_STAND, 0);
            }
            if (cm.id_ == CHIP_READING) {
            int kaitaix9 = cx + 35;
            int kaitaiy9 = cy + 15;
            resGame_.DrawSeb(g, kaitaix9, kaitaiy9, RESGAME_SEB_READING_DESK, 0);
            }
            if (cm.id_ == CHIP_PINBALL) {
            int kaitaix10 = cx + 32;
            int kaitaiy10 = cy + 9;
            resGame_.DrawSeb(g, kaitaix10, kaitaiy10, RESGAME_SEB_PINBALL_CHAIR, 0);
            }
            if (cm.id_ == CHIP_BAR) {
            int kaitaix11 = cx + 16 + 6;
            int kaitaiy11 = cy + 8 - 3;
            resGame_.DrawSeb(g, kaitaix11, kaitaiy11, RESGAME_SEB_BARTEN, 0);
            int kaitaix12 = cx + 24 + 6;
            int kaitaiy12 = cy + 12 - 3;
            resGame_.DrawSeb(g, kaitaix12, kaitaiy12, RESGAME_SEB_BAR_DESK, 0);
            int kaitaix13 = cx + 34 + 7;
            int kaitaiy13 = cy + 17 - 4;
            resGame_.DrawSeb(g, kaitaix13, kaitaiy13, RESGAME_SEB_BAR_CHAIR, 0);
            }
            if (cm.id_ == CHIP_FORTUNE) {
            int kaitaix14 = cx + 22;
            int kaitaiy14 = cy + 6;
            resGame_.DrawSeb(g, kaitaix14, kaitaiy14, RESGAME_SEB_FORTUNE_TELLER, 0);
            int kaitaix15 = cx + 40;
            int kaitaiy15 = cy + 15;
            resGame_.DrawSeb(g, kaitaix15, kaitaiy15, RESGAME_SEB_FORTUNE_CHAIR, 0);
            }
            if (cm.id_ == CHIP_KARAOKE) {
            int kaitaix16 = cx + 24;
            int kaitaiy16 = cy + 12;
            resGame_.DrawSeb(g, kaitaix16, kaitaiy16, RESGAME_SEB_KARAOKE_STAND, 0);
            }
            if (cm.id_ == CHIP_PINGPONG_R) {
            int kaitaix17 = cx + 12 + 4;
            int kaitaiy17 = cy + 6 - 2;
            resGame_.DrawSeb(g, kaitaix17, kaitaiy17, RESGAME_SEB_PINGPONG_TABLE, 0);
            }
            // The normal ratio is restored before the lamp is drawn, so lamps are not darkened.
            if (nightNow) {
            g.SetRenderMode(0, 255, 0);
            }
            if (night && cm.Check(data.ChipModel.FLAG_LAMP)) {
            DrawLantern(g, cx, cy, cm.seb_, cm.frame_);
            }
            }
        }
        }
        /// <summary>
        /// Draws a lamp glow anchored on a chip sprite. It draws only when the saved lamp frame
        /// counter is at least 17.
        /// </summary>
        public void DrawLantern(bririlin.unity.ui.Graphics g, int x, int y, int seb, int frame) {
            bririlin.unity.ui.ResourceManager rsm = resChip_;
            if (seb >= ZLOW){rsm = resChipSeason_;
            }
            if (save_.ints[SAVEI_LAMP_FRAME] >= 17) {
            // Layer 0's sprite entry decides the anchor. The lamp appears only when slot 1 is -1
            // and slot 4 is nonzero. Slots 6 and 7 give the offset from (x, y).
            int[] sp = rsm.seb[seb % ZLOW].GetSprite(frame, 0);
            if (sp[1] == -1 && sp[4] != 0) {
            int ox = x + sp[6];
            int oy = y + sp[7];
            resGame_.DrawSeb(g, ox, oy, RESGAME_SEB_LAMP, 0);
            }
            }
            }
            /// <summary>
            /// Rewards a character's level-up with money and popularity, raises their count, shows
            /// a popup and plays the level-up explanation event the first time.
            /// </summary>
            public void AttainEstimation(game.Human human) {
            data.Character c = human.GetCharacter();
            int up = 0;
            // The raise tier follows popularityUpCount_: counts 0–3 give tier 0, 4–7 tier 1, 8–11
            // tier 2, and 12 or more tier 3.
            if (c.popularityUpCount_<4){up = 0;
            } else if (c.popularityUpCount_ < 8) {
            up = 1;
            } else if (c.popularityUpCount_ < 12) {
            up = 2;
            } else {
            up = 3;
            }
            // The popularity gain is capped so popularity never passes POPULARITY_MAX.
            int addPopularity = ClampMax(4 + Random(3), data.Character.POPULARITY_MAX - c.popularity_);
            // Money is scaled from firstMoney_ by the tier's raise, rounded down to a multiple of
            // MONEY_MINIMUM_FIG and raised to at least one such unit. For example, 1234 with a
            // unit of 100 gives 1200.
            int addMoney = ClampMin(c.firstMoney_ * (c.moneyRaise_[up] + Random(2)) / ZLOW / MONEY_MINIMUM_FIG * MONEY_MINIMUM_FIG, MONEY_MINIMUM_FIG);
            c.money_ += addMoney;
            c.popularity_ += addPopularity;
            c.popularityUpCount_++;
            AddPopupMessage(POPUP_CHARA, string.Empty, -1, -1, POPLENGTH * 2, 0, true, c.id_, new int[]{addMoney, addPopularity});
            save_.ints[SAVEI_RIDE_TALK_CHARA] = c.id_;
            if (!CheckAlreadyEvent(EVENT_EXPL_LEVELUP)) {
            ExecEvent(EVENT_EXPL_LEVELUP, c.name_, null);
            }
            }
            /// <summary>
            /// Counts day-only customers (no lodging days) who have entered but not exited.
            /// </summary>
            public int GetSameDayCustomers() {
            int sum = 0;
            for (int i = 0;i < humans_.Size();i++){
            game.Human h = (game.Human) humans_.ElementAt(i);
            if (h.type_ == game.Human.TYPE_CUSTOMER && h.lodgingDaysMax_ == 0 && bririlin.unity.util.BitUtil.Check(h.flag_, game.Human.FLAG_ENTRANCE) && !bririlin.unity.util.BitUtil.Check(h.flag_, game.Human.FLAG_EXIT)) {
            sum++;
            }
            }
            return sum;
            }
            public int GetCustomerDemand(int month){
            return data.Character.DEMAND_RATIO[month];
            }
            /// <summary>
            /// The allowance grows with hotel popularity: above 30 gives 2, above 60 gives 3, above
            /// ZLOW gives 4 and above 140 gives 5. The saved boom bonus is then added, so a
            /// popularity of 45 with no boom gives 2.
            /// </summary>
            public int GetMaxSameDayCustomers() {
            int hotelPop = GetHotelPopularity();
            int num = 1;
            if (hotelPop>30){
            num = 2;
            }
            if (hotelPop>60){
            num = 3;
            }
            if (hotelPop>ZLOW){
            num = 4;
            }
            if (hotelPop>140){
            num = 5;
            }
            num += save_.ints[SAVEI_SAMEDAY_BOOM];
            return num;
            }
            /// <summary>
            /// Sums raw popularity over discovered characters flagged as customers; null slots are
            /// skipped.
            /// </summary>
            public int GetTotalPopurality() {
            int sum = 0;
            for (int i = 0;i < characters_.Length;i++){
            if (characters_[i] == null || !characters_[i].Check(data.Character.FLAG_CUSTOMER) || characters_[i].state_ == data.Character.STATE_UNFINDED) {
            continue;
            }
            sum += characters_[i].popularity_;
            }
            return sum;
            }
            /// <summary>
            /// Each normal customer contributes the number of times steps of 2, 4, 6 and so on can
            /// be taken while the step stays below the remaining popularity. Popularity 10
            /// contributes 2 (10→8→4), and 20 contributes 3 (20→18→14→8), so the total grows more
            /// slowly than popularity.
            /// </summary>
            public int GetHotelPopularity() {
            int sum = 0;
            for (
            int
             i = 0;i < characters_.Length;i++){
            if (characters_[i] == null || !characters_[i].CheckNormalCustomer() || characters_[i].state_ == data.Character.STATE_UNFINDED) {
            continue;
            }
            int pop = characters_[i].popularity_;
            for (int step = 2;step<pop;step += 2){
            pop -= step;
            sum++;
            }
            }
            return sum;
            }
            /// <summary>
            /// Stores a popup entry as {script, boxed id, message}. Nulls become an empty script
            /// and an empty message, so readers never see null.
            /// </summary>
            public void AddPopupScriptBuffer(int[] script, int popId, string popMsg) {
            if (script == null) {
            script = new int[0];
            }
            if (popMsg == null) {
            popMsg = string.Empty;
            }
            popupScriptBuffer_.AddElement(new object[]{script, new java.lang.JInteger(popId), popMsg});
            }
            /// <summary>
            /// Returns the index of the first guide book entry that is unlocked and not flagged
            /// SPECIAL, or -1 if there is none.
            /// </summary>
            public int GetManualEntryGuideBook() {
            for (
            int
             i = 0;i < guideBookData_.Length;i++){
            data.GuideBookData g = guideBookData_[i];
            if (g.entry_ && !g.Check(data.GuideBookData.FLAG_SPECIAL)) {
            return i;
            }
            }
            return -1;
            }
            /// <summary>
            /// Draws a trophy icon with two shine bands sweeping across it and short sparkles. The
            /// animation repeats every 66 frames.
            /// </summary>
            public void DrawTropy(bririlin.unity.ui.Graphics g, data.GuideBookData guide, int x, int y, int frame) {
            frame %= 66;
            resCom_.DrawSeb(g, x, y, RESCOM_SEB_TROPHY, guide.trophyIcon_);
            int[] sprite = null;
            sprite = resCom_.seb[RESCOM_SEB_TROPHY].GetSprite(guide.trophyIcon_, 0);
            // bh is the height of layer 0's sprite. The shine bands use that height while taking
            // their position and width from layer 2's sprite.
            int bh = sprite[5];
            sprite = resCom_.seb[RESCOM_SEB_TROPHY].GetSprite(guide.trophyIcon_, 2);
            // Each wave row holds the start width, the middle width, the number of passes and the
            // render ratio.
            int[][] waves = new int[][]{
            new int[]{1, 4, 1, 128},
            new int[]{1, 2, 5, 255}
            };
            int interval = 3;
            int f = frame - 2;
            for (int type=0;type<waves.Length;type++){
            int[] wave = waves[type];
            // The band moves 3 pixels per frame starting at frame 2. Before that udx is negative
            // and the left-edge clip below trims the band away.
            int udx = f * interval;
            int dw = 0;
            // The band widens while it crosses the first half of the sprite's width and narrows
            // again in the second half.
            if (udx <= sprite[4] / 2) {
            dw = bririlin.unity.graph.Graph.Easing(wave[0], wave[1], sprite[4] / 2, udx, 0);
            }
            if (udx >= sprite[4] / 2) {
            dw = bririlin.unity.graph.Graph.Easing(wave[1], wave[0], sprite[4] / 2, udx - sprite[4] / 2, 0);
            }
            int x_ = x + sprite[6] + udx - dw / 2;
            int y_ = y + sprite[7];
            int tx = sprite[2] + udx - dw / 2;
            int ty = sprite[3];
            int tw = dw;
            int th = bh;
            // Clips the band to layer 2's texture rectangle and shifts the screen position by the
            // same amount.
            if (tx<sprite[2]){
            int d = sprite[2] - tx;
            tx += d;
            tw -= d;
            x_ += d;
            }
            if (tx + tw>sprite[2]+sprite[4]){
            tw = sprite[2] + sprite[4] - tx;
            }
            if (tw>0){
            g.SetRenderMode(1, wave[3], 255);
            for (int i = 0;i<wave[2];i++){
            g.DrawImage(resCom_.img[sprite[1]], x_, y_, tx, ty, tw, th);
            }
            g.SetRenderMode(0, 255, 255);
            }
            }
            // Each row holds a start frame and an x/y offset. Each sparkle shows for 4 frames,
            // using sparkle frames 0 to 3.
            int[][] set = new int[][]{
            
            new int[]{0 , 0 , 0},
            new int[]{20, 6 , -10},
            new int[]{26, -6, -24},
            new int[]{38, -4, -10},
            new int[]{46, 4 , -27},
            new int[]{56, 6 , -15},
            };
            
            g.SetRenderMode(1, 255, 255);
            for (int i = 0;i<set.Length;i++){
            if (set[i][0] <= frame && frame < set[i][0] + 4) {
            int rx = set[i][1];
            int ry = set[i][2];
            
            sprite = resCom_.seb[RESCOM_SEB_TROPHY].GetSprite(guide.trophyIcon_, 2);
            
            // Offsets are stretched in proportion to how far the sprite exceeds 13 by 31, so
            // bigger trophies spread their sparkles further.
            rx = rx * (ZLOW + (sprite[4] - 13) * interval) / ZLOW;
            ry = ry * (ZLOW + (sprite[5] - 31) * interval) / ZLOW;
            // The first sparkle ignores the table and sits at layer 1's sprite offset.
            if (i == 0) {
            sprite = resCom_.seb[RESCOM_SEB_TROPHY].GetSprite(guide.trophyIcon_, 1);
            rx = sprite[6];
            ry = sprite[7];
            }
            resCom_.DrawSeb(g, x + rx, y + ry, RESCOM_SEB_KIRAN, frame - set[i][0]);
            }
            }
            g.SetRenderMode(0, 255, 255);
            }
            /// <summary>
            /// Returns the first slot holding chara, or -1.
            /// </summary>
            public int GetCustomerSlot(int chara) {
            for (
            int
             i = 0;i < customerSlot_.Length;i++){
            if (customerSlot_[i] == chara) {
            return i;
            }
            }
            return -1; //not found
            }
            /// <summary>
            /// Pays for an investment, records the expense, restarts development and runs the
            /// investment script. For some investments it also stretches the development time so it
            /// ends at a set clock time.
            /// </summary>
            public void StartInvest(data.InvestData invest) {
            SubMoney(invest.cost_);
            AddReport(REPORTTYPE_OUT, REPORT_INVEST, invest.cost_);
            invest.developTime_ = 0;
            invest.ChangeState(data.InvestData.STATE_DEVELOP);
            if (invest.type_ == data.InvestData.TYPE_INVITE) {
            int time = GetTime();
            // Invites last until 600 seconds before check-in on the next day. For example, at
            // 72000 seconds with check-in hour 15, that is 86400-72000+54000-600 = 67800 clock
            // seconds, multiplied by ONE_DAY_WEEK.
            invest.developTimeMax_ = (86400 - time + CHECK_IN_HOUR * 60 * 60 - 600) * ONE_DAY_WEEK;
            }
            else if (invest.finishTime_ != -1) {
            int time = GetTime();
            int d = invest.firstDevelopTimeMax_ / ONE_DAY_WEEK;
            // finish is the clock time at which the base duration would end. For example, time
            // 36000 plus a base of 7200 gives 43200. With finishTime_ 50400, another 7200 is
            // added. Otherwise the end wraps to the next day's finishTime_.
            int finish = (time + d) % 86400;
            if (finish < invest.finishTime_) {
                invest.developTimeMax_ = invest.firstDevelopTimeMax_ + (invest.finishTime_ - finish) * ONE_DAY_WEEK;
            } else {
                invest.developTimeMax_ = invest.firstDevelopTimeMax_ + (86400 - finish + invest.finishTime_) * ONE_DAY_WEEK;
            }
            }
            // Chooses the invited character when one is set, otherwise the client.
            save_.ints[SAVEI_RIDE_TALK_CHARA] = (invest.inviteChara_ == -1) ? invest.client_ : invest.inviteChara_;
            ExecuteScript(invest.investScript_, true, null, null, 0);
            }
            /// <summary>
            /// Prepends an entry stamped in minutes, so index 0 is always the newest. It drops the
            /// oldest entry once the size reaches LOGMAX.
            /// </summary>
            public void AddLodgingLog(int chara, int type, int arg) {
            int[] log = new int[LOG_END];
            log[LOG_TIME] = GetTime() / 60;
            log[LOG_CHARA] = chara;
            log[LOG_TYPE] = type;
            log[LOG_ARG] = arg;
            lodgingLog_.InsertElementAt(log, 0);
            if (lodgingLog_.Size()>=LOGMAX){
            lodgingLog_.RemoveElementAt(lodgingLog_.Size() - 1);
            }
            }
            /// <summary>
            /// Maps the H variants of the baths to their base models; every other model, and null,
            /// is returned unchanged.
            /// </summary>
            public data.ChipModel ConvertRotateModel(data.ChipModel model) {
            if (model == null) {
            return null;
            }
            if (model.id_ == CHIP_BATH_FEMALE_H) {
            model = chipModels_[CHIP_BATH_FEMALE];
            }
            if (model.id_ == CHIP_BATH_MALE_H) {
            model = chipModels_[CHIP_BATH_MALE];
            }
            return model;
            }
            public void DrawSebRepeat(bririlin.unity.ui.Graphics g, int x, int y, bririlin.unity.ui.Seb seb, int frame, int width) {
            DrawSebRepeat(g, x, y, seb, frame, width, -1);
            }
            /// <summary>
            /// Tiles one frame over a width-by-height area starting at (x, y), clipped to that
            /// area. Passing -1 for a dimension uses the frame's bounding size, which draws exactly
            /// one tile along that axis.
            /// </summary>
            public void DrawSebRepeat(bririlin.unity.ui.Graphics g, int x, int y, bririlin.unity.ui.Seb seb, int frame, int width, int height) {
            short[] rect = seb.GetBoundingRect(frame);
            if (width == -1) {
            width = rect[2];
            }
            if (height == -1) {
            height = rect[3];
            }
            g.ClipRect(x, y, width, height, true);
            bririlin.unity.ui.ResourceManager rsm = seb.GetManager();
            for (int ox=x;ox<x+width;ox += rect[2]){
            for (
            int
             oy = y;oy < y + height;oy += rect[3]){
            seb.DrawFrame(g, ox, oy, rsm.img, frame, -1);
            }
            }
            // Pops the clip pushed by ClipRect above; the two must stay paired.
            g.PopClip();
            }
            /// <summary>
            /// Returns g unchanged when the screen between the side areas is at least 240 wide.
            /// Otherwise it scales drawing so that 240 units fit. For example, a width of 200 with
            /// side areas of 20 gives a scale of 160/240.
            /// </summary>
            public bririlin.unity.ui.Graphics BeginTempRender(bririlin.unity.ui.Graphics g) {
            surface.GameView view = surface.GameView.GetInstance();
            int sideSoftGameWidth = view.GetSideSoftWidth();
            if (view.GetGameWidth() >= 240 + sideSoftGameWidth * 2) {
            return g;
            }
            int sx = view.GetSideSoftWidth();
            int sy = view.GetGameHeight();
            float scale = (view.GetGameWidth() - sideSoftGameWidth * 2) / 240f;
            g.PushMatrix(bririlin.unity.ui.Matrix.ScaleTemporary(scale, scale, 0, 0));
            g.BeginLocalCoordination(ref sx, ref sy);
            // The matrix and origin pushed here are still active on g when it returns.
            g.PushOrigin(-(int) (view.GetSideSoftWidth() * scale), -(int) (view.GetGameHeight() * scale), false);
            return g;
            }
            }
            }
