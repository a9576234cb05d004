/*
 * Holds the 11-by-14 grid of stage objects for the play scene and runs the turn-level field logic
 * on it. MakeStageStartData fills the grid from a stage table. After that, DoDown moves objects
 * one step toward the bottom row each turn and, in stage or daily-mission mode, feeds the next
 * table row in at grid row 1 until the table runs out. Damage helpers hit whole rows or columns,
 * and a backup/restore pair snapshots the grid to StageObjectData and rebuilds it. Queries report
 * game over, warning, remaining blocks and the largest block HP used for coloring; cells are
 * row-major as y * GRID_SIZE.x + x, with row 0 at the top.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ProjectBB
{
    public class PlayField : MonoBehaviour
    {
        /// <summary>
        /// Order must match the walls array, since Awake reads walls[i] by these indices; _NUM is
        /// the count (4), not a wall.
        /// </summary>
        public enum enWall
        {
            TOP,
            LEFT,
            RIGHT,
            DOWN,

            _NUM,
        }

        /// <summary>
        /// 그리드의 가로 세로 크기
        /// </summary>
        public static Vector2Int GRID_SIZE = new Vector2Int(11, 14);
        /// <summary>
        /// Pixel size of one cell; GetLocalPosition multiplies by 0.01 to turn it into Unity units,
        /// so a cell is 0.67 units wide.
        /// </summary>
        public static Vector2 BLOCK_SIZE = new Vector2(67, 67);
        public static Vector3 BASE_SCALE = new Vector3(1, 1, 1);

        public GameObject blocks;
        public GameObject[] walls;

        /// <summary>
        /// Row-major, GRID_SIZE.x * GRID_SIZE.y (154) cells, null where empty. It is allocated only
        /// in MakeStageStartData, so the other members that read it need that call first.
        /// </summary>
        private StageObject[] objectList; // 맵을 구성하는 오브젝트 리스트
        /// <summary>
        /// Per-cell snapshot written by MakeObjectListBackup and read by
        /// RestoreFromObjectListBackup; null until the first backup.
        /// </summary>
        private StageObjectData[] backupDataList; // 백업용 데이터 리스트

        private Vector3[] wallPos;

        /// <summary>
        /// Index of the next stage-table row to spawn at grid row 1; it counts down, and a negative
        /// value means no table rows are left.
        /// </summary>
        private int nextLine = 0;

        private StageTableData stageData;

        /// <summary>
        /// Cached result of CalculateBiggestBlockHP, refreshed only by ResetAllBlockColor; -1 means
        /// no live block was found.
        /// </summary>
        private int biggestBlockHP = -1;

        public StageObject[] GetObjectList() { return objectList; }
        public Vector3 GetWallPos(enWall wall) { return wallPos[(int)wall]; }
        public int GetBiggestBlockHP() { return biggestBlockHP; }
        public int GetNextLine() { return nextLine; }
        
        public void Awake()
        {
            // Caches the wall positions once; walls must have at least four entries in enWall
            // order.
            wallPos = new Vector3[(int)enWall._NUM];
            for (int i = 0; i < (int)enWall._NUM; ++i)
                wallPos[i] = walls[i].transform.position; 
        }

        public Vector3 GetLocalPosition(Vector2Int gridPos)
        {
            return GetLocalPosition(gridPos.x, gridPos.y);
        }

        /// <summary>
        /// Returns the cell centre relative to the field centre in Unity units, with row 0 at the
        /// top. Example: (0, 0) gives x = 0 + 33.5 - 368.5 = -335 and y = 938 - 0 - 33.5 - 469 =
        /// 435.5, so (-3.35, 4.355); column 5 lands on x = 0 and row 13 on y = -4.355.
        /// </summary>
        public Vector3 GetLocalPosition(int gridPosX, int gridPosY)
        {
            Vector3 localPos = Vector3.zero;
            localPos.x = (BLOCK_SIZE.x * gridPosX) + (BLOCK_SIZE.x * 0.5f);
            localPos.y = (BLOCK_SIZE.y * GRID_SIZE.y - BLOCK_SIZE.y * gridPosY) - BLOCK_SIZE.y * 0.5f;

            localPos.x -= (BLOCK_SIZE.x * GRID_SIZE.x) * 0.5f;
            localPos.y -= (BLOCK_SIZE.y * GRID_SIZE.y) * 0.5f;

            localPos *= 0.01f; // 픽셀 per 유니티 유닛

            return localPos;
        }



        public bool CheckGridPosValid(int gridX, int gridY)
        {
            if (gridX < 0) return false;
            if (gridX >= GRID_SIZE.x) return false;
            if (gridY < 0) return false;
            if (gridY >= GRID_SIZE.y) return false;

            return true;
        }

        /// <summary>
        /// Out-of-range positions are ignored without an error.
        /// </summary>
        public void SetObjectToGrid(int gridX, int gridY, StageObject _object)
        {
            if (!CheckGridPosValid(gridX, gridY))
                return;

            objectList[(gridY * GRID_SIZE.x) + gridX] = _object;
        }

        /// <summary>
        /// There is no bounds check here, so callers must pass a valid position: for example, (11,
        /// 0) reads cell (0, 1).
        /// </summary>
        public StageObject GetObject(int gridX, int gridY)
        {
            return objectList[(gridY * GRID_SIZE.x) + gridX];
        }

        /// <summary>
        /// Copies table rows from startRow onward into grid rows 1 and down, leaving row 0 empty,
        /// and stops early when the table ends. Example: startRow 5 and stageSize.y 10 put table
        /// rows 5..9 into grid rows 1..5; srcY then reaches 10 and the loop breaks.
        /// </summary>
        public void MakeStageStartData(StageTableData _stageData)
        {
            //그리드 리스트 초기화
            objectList = new StageObject[GRID_SIZE.x * GRID_SIZE.y];
            for (int i = 0; i < GRID_SIZE.x * GRID_SIZE.y; ++i)
                objectList[i] = null;

            stageData = _stageData;


            int srcY = stageData.startRow;

            for (int dstY = 1; dstY < GRID_SIZE.y; dstY++)
            {
                for (int dstX = 0; dstX < GRID_SIZE.x; dstX++)
                {
                    StageObjectData data = stageData.GetStageObjectDataAtGrid(dstX, srcY);

                    if (data != null)
                    {
                        StageObject.Create(data, new Vector2Int(dstX, dstY), blocks.gameObject);
                    }
                }

                srcY++;
                if (srcY >= stageData.stageSize.y)
                    break;
            }

            
            // Table rows above startRow are spawned later by DoDown, one per turn, counting down
            // to row 0; with startRow 5 the first one spawned is row 4.
            nextLine = stageData.startRow - 1;

            // Recomputes the biggest HP and recolors blocks against it.
            ResetAllBlockColor();
        }




        /// <summary>
        /// Snapshots each occupied cell into StageObjectData so RestoreFromObjectListBackup can
        /// rebuild the field; empty cells stay null and any earlier backup is replaced.
        /// </summary>
        public void MakeObjectListBackup()
        {
            //기존 백업제거
            if (backupDataList != null)
            {
                backupDataList = null;
            }

            //백업 리스트 초기화
            backupDataList = new StageObjectData[GRID_SIZE.x * GRID_SIZE.y];
            for (int i = 0; i < GRID_SIZE.x * GRID_SIZE.y; ++i)
                backupDataList[i] = null;

            for (int i=0; i<GRID_SIZE.x*GRID_SIZE.y; i++)
            {
                if (objectList[i] == null) continue;

                backupDataList[i] = objectList[i].MakeStageObjectData();
            }
        }


        /// <summary>
        /// Rebuilds cells from the last backup, so MakeObjectListBackup must have run first or
        /// backupDataList is null. Cells without backup data are skipped, and whatever occupies
        /// them now is kept.
        /// </summary>
        public void RestoreFromObjectListBackup()
        {
            for (int j = 0; j < GRID_SIZE.y; ++j)
            {
                for (int i = 0; i < GRID_SIZE.x; i++)
                {
                    int index = (j * GRID_SIZE.x) + i;

                    if (backupDataList[index] == null)
                        continue;

                    if (objectList[index] != null)
                    {
                        // An object already marked for destruction is removed at once so that a
                        // fresh copy is created from the backup below.
                        if (objectList[index].IsWillBeDestroyed())
                        {
                            GameObject.DestroyImmediate(objectList[index].gameObject);
                            objectList[index] = null;
                        }
                        else
                        {
                            // On a type match, a Block only has its HP restored from the backup
                            // value and is reused, and other types are kept as they are. On a
                            // mismatch, the current object is destroyed and recreated.
                            if (objectList[index].GetObjectType() == backupDataList[index].type)
                            {
                                if (objectList[index] is Block)
                                {
                                    ((Block)(objectList[index])).SetHP(backupDataList[index].value);
                                    continue;
                                }
                                else
                                    continue;
                            }
                            else
                            {
                                GameObject.DestroyImmediate(objectList[index].gameObject);
                                objectList[index] = null;
                            }
                        }
                    }

                    // Reached for empty cells and for objects destroyed above; here the created
                    // object is written back into objectList.
                    objectList[index] = StageObject.Create(backupDataList[index], new Vector2Int(i, j), blocks);
                }
            }
        }


        /// <summary>
        /// Hits every cell in the row except the attacker's own column, and a null attacker hits
        /// all 11. Blocks take damage; with isBombDamage, obstacles are hit too. row must be 0..13
        /// because GetObject does not check it.
        /// </summary>
        public void DoDamageToRow(StageObject attacker, int row, int damage, bool isBombDamage = false)
        {
            for (int x = 0; x < GRID_SIZE.x; ++x)
            {
                if (attacker != null)
                {
                    if (attacker.GetGridPos().x == x)
                        continue;
                }

                // 타격
                StageObject obj = GetObject(x, row);

                if (obj is Block)
                {
                    ((Block)obj).DoForceDamage(damage, isBombDamage);
                }

                if (isBombDamage)
                {
                    if (obj is Obstacle)
                    {
                        ((Obstacle)obj).DoBombDamage();
                    }
                }
            }
        }

        /// <summary>
        /// Hits the bottom three rows (13, 12, 11) with 9999 bomb damage and no attacker, with ring
        /// and laser effects at column 5 (11 / 2) of each row.
        /// </summary>
        public void DoDamageToRowsForContinue()
        {
            for (int i = 1; i <= 3; i++)
            {
                Vector3 effectPos = GetLocalPosition(GRID_SIZE.x / 2, GRID_SIZE.y - i);
                RingExplodeEffect.Create(effectPos, blocks.gameObject);
                LaserEffect.Create(LaserEffect.enType.BOMB_LASER, LaserEffect.enDirection.HORIZON, effectPos, blocks.gameObject);
                DoDamageToRow(null, GRID_SIZE.y - i, 9999, true);
            }
        }


        /// <summary>
        /// Like DoDamageToRow but down a column, skipping the attacker's row; attacker is read
        /// without a null check, so it must be non-null here.
        /// </summary>
        public void DoDamageToColumn(StageObject attacker, int col, int damage, bool isBombDamage = false)
        {
            for (int y = 0; y < GRID_SIZE.y; ++y)
            {
                if (attacker.GetGridPos().y == y)
                    continue;

                // 타격
                StageObject obj = GetObject(col, y);

                if (obj is Block)
                {
                    ((Block)obj).DoForceDamage(damage, isBombDamage);
                }

                if (isBombDamage)
                {
                    if (obj is Obstacle)
                    {
                        ((Obstacle)obj).DoBombDamage();
                    }
                }
            }
        }




        /// <summary>
        /// The maximum is computed once before the loop so every block is colored against the same
        /// value; blocks pending destruction are neither counted nor recolored.
        /// </summary>
        public void ResetAllBlockColor()
        {
            biggestBlockHP = CalculateBiggestBlockHP();

            foreach(var obj in objectList)
            {
                if (obj == null)
                    continue;

                if (!(obj is Block))
                    continue;


                if (obj.IsWillBeDestroyed())
                    continue;

                ((Block)obj).SetColor(biggestBlockHP);
            }
        }

        /// <summary>
        /// Walks rows 12 up to 0, bottom rows first, and tells each object to drop. Row 13, the row
        /// IsGameOver checks, is not walked.
        /// </summary>
        public void DoDown()
        {
            // 개체 내리기
            for (int y = GRID_SIZE.y - 2; y >= 0; --y)
            {
                for (int x = 0; x < GRID_SIZE.x; ++x)
                {
                    if (GetObject(x, y) == null)
                        continue;

                    GetObject(x, y).DoDrop();
                }
            }

            // Any new line is then placed at grid row 1, and row 0 gets nothing.
            switch (PlayScene.GetGameMode())
            {
                case enGameMode.STAGE_MODE:
                case enGameMode.DAILYMISSION_MODE:
                    {
                        // Stage and daily-mission modes read the next table row until nextLine
                        // drops below 0; after that, DoDown only moves objects.
                        if (nextLine >= 0)
                        {
                            // 라인 생성
                            for (int x = 0; x < GRID_SIZE.x; ++x)
                            {
                                StageObjectData data = stageData.GetStageObjectDataAtGrid(x, nextLine);

                                if (data != null)
                                {
                                    StageObject obj = StageObject.Create(data, new Vector2Int(x, 1), blocks.gameObject);

                                    obj.DoRespawn();
                                }
                            }

                            nextLine -= 1;
                        }
                    }
                    break;
                case enGameMode.CLASSIC_MODE:
                    {
                        // Classic mode takes its row from PlayScene, and the list must hold at
                        // least GRID_SIZE.x (11) entries, with null for empty cells.
                        List<StageObjectData> datas = PlayScene.GetInstance().GetNextLineDataForClassicMode();

                        for (int x = 0; x < GRID_SIZE.x; ++x)
                        {
                            if (datas[x] != null)
                            {
                                StageObject obj = StageObject.Create(datas[x], new Vector2Int(x, 1), blocks.gameObject);

                                obj.DoRespawn();
                            }
                        }

                    }
                    break;
                // No new row is spawned in this mode.
                case enGameMode.BALL100_MODE:

                    break;
            }
        }


        /// <summary>
        /// True when every occupied cell reports its update done; an empty grid also returns true.
        /// </summary>
        public bool IsAllObjectUpdated()
        {
            foreach (var obj in objectList)
            {
                if (obj == null)
                    continue;

                if (!obj.IsUpdateDone())
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Cleared only once no table rows remain and every block in the grid is pending
        /// destruction; non-block objects are ignored.
        /// </summary>
        public bool IsAllBlockDestroyed()
        {
            if (nextLine >= 0)
                return false;

            foreach (var obj in objectList)
            {
                if (obj == null)
                    continue;

                if (!(obj is Block))
                    continue;

                if (!obj.IsWillBeDestroyed())
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Counts block entries in the unspawned table rows nextLine down to 0, plus live blocks on
        /// the field. Example: nextLine 1 with 3 block entries in row 1 and 2 in row 0, plus 4 live
        /// blocks, gives 9.
        /// </summary>
        public int GetLeftBlockNumber()
        {
            int leftBlockNumber = 0;

            if (nextLine >= 0)
            {
                for (int y = nextLine; y >= 0; --y)
                {
                    for (int x = 0; x < GRID_SIZE.x; ++x)
                    {
                        StageObjectData objData = stageData.GetStageObjectDataAtGrid(x, y);

                        if(objData != null)
                        {
                            if(objData.IsBlock())
                            {
                                leftBlockNumber += 1;
                            }
                        }
                        

                    }
                }
            }

            foreach (var obj in objectList)
            {
                if (obj == null)
                    continue;

                if (!(obj is Block))
                    continue;

                if (!obj.IsWillBeDestroyed())
                    leftBlockNumber += 1;
            }

            return leftBlockNumber;
        }



        /// <summary>
        /// A block in the bottom row (13) means game over; other object types there do not.
        /// </summary>
        public bool IsGameOver()
        {
            int y = GRID_SIZE.y - 1;

            for (int x = 0; x < GRID_SIZE.x; ++x)
            {
                StageObject obj = GetObject(x, y);

                if (obj != null && obj is Block)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Same test one row higher (row 12), one drop before IsGameOver would return true.
        /// </summary>
        public bool IsWarning()
        {
            int y = GRID_SIZE.y - 2;

            for (int x = 0; x < GRID_SIZE.x; ++x)
            {
                StageObject obj = GetObject(x, y);

                if (obj != null && obj is Block)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Largest HP among blocks not pending destruction; -1 when there are none, and
        /// ResetAllBlockColor then passes -1 to SetColor.
        /// </summary>
        public int CalculateBiggestBlockHP()
        {
            int maxHP = -1;

            foreach (StageObject obj in objectList)
            {
                if (obj != null && obj is Block && !obj.IsWillBeDestroyed())
                {
                    int tempHP = ((Block)obj).GetHP();
                    if(tempHP > maxHP)
                    {
                        maxHP = tempHP;
                    }
                }
            }

            return maxHP;
        }
    }
}
