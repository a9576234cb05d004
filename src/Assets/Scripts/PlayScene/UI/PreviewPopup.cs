/*
 * Shows a short-lived popup that draws a stage's layout as a grid of chipsets. Create stores the
 * stage data and close callback before ShowPopup, because ShowPopup reads stageData to size the
 * panel and place one PreviewChipset for each filled cell. A coroutine then closes the popup after
 * SHOW_DURATION seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
namespace ProjectBB
{
    /// <summary>
    /// 스테이지 선택에서 보는 미리보기 팝업.
    /// </summary>
    public class PreviewPopup : BasePopup
    {
        // Constants

        public const float SHOW_DURATION = 2.0f;

        /// <summary>
        /// Each grid cell takes 30×30 units of the preview.
        /// </summary>
        public static Vector2 CHIPSET_SIZE = Vector2.one * 30.0f;

        // Variables

        public Image panelImage;

        public GameObject chipsets;

        private StageTableData stageData;
        /// <summary>
        /// Computed in ShowPopup; GetChipsetPos depends on it for centring.
        /// </summary>
        private Vector2Int stageRealSize = Vector2Int.one;

        // Functions

        private PreviewPopup() { }

        /// <summary>
        /// 팝업을 생성한다.
        /// </summary>
        public static PreviewPopup Create(StageTableData stageTableData, System.Action closeCallback = null)
        {
            var stagePosPopup = (Instantiate(Resources.Load("Prefabs/PlayScene/PreviewPopup")) as GameObject).
                GetComponent<PreviewPopup>();

            stagePosPopup.SetCloseCallback(closeCallback);
            stagePosPopup.stageData = stageTableData;
            // stageData must already be set at this point, since ShowPopup reads it.
            stagePosPopup.ShowPopup();

            return stagePosPopup;
        }

        /// <summary>
        /// 팝업을 연다.
        /// </summary>
        public override void ShowPopup()
        {
            base.ShowPopup();
            
            stageRealSize.x = PlayField.GRID_SIZE.x;
            // With 9 grid rows and startRow 5, the preview shows 9 + 5 - 3 = 11 rows.
            stageRealSize.y = PlayField.GRID_SIZE.y + stageData.startRow - 3;

            var panelRect = panelImage.GetComponent<RectTransform>();
            // For 11 rows the panel height becomes 11 * 30 + 18 = 348, and its width is kept.
            panelRect.sizeDelta = new Vector2(panelRect.sizeDelta.x, stageRealSize.y * CHIPSET_SIZE.y + 18);

            for (int y = 0; y < stageRealSize.y; y++)
            {
                // Rows the stage data does not have are never visited.
                if (y >= stageData.stageSize.y)
                {
                    break;
                }

                for (int x = 0; x < stageRealSize.x; x++)
                {
                    StageObjectData objectData = stageData.GetStageObjectDataAtGrid(x, y);

                    // Empty cells return null and get no chipset.
                    if (objectData != null)
                    {
                        PreviewChipset.Create(objectData,
                            GetChipsetPos(x, y), chipsets);
                    }
                }
            }

            StartCoroutine(WaitAndClose());
        }

        /// <summary>
        /// 칩셋의 로컬 좌표를 구한다.
        /// </summary>
        public Vector3 GetChipsetPos(int x, int y)
        {
            Vector3 pos = Vector3.zero;

            // x 쪽은 위치 조정을 중앙기준으로 한다.
            pos.x = x * CHIPSET_SIZE.x - stageRealSize.x * CHIPSET_SIZE.x * 0.5f;
            // With 7 columns, x = 0 gives 0 - 105 + 15 = -90 and x = 6 gives 90, so an odd width
            // is centred on 0.
            if (stageRealSize.x % 2 == 1)
            {
                pos.x += CHIPSET_SIZE.x * 0.5f;
            }

            // y 쪽은 정렬 방식을 위에서 아래로 정렬하고
            // 다시 원점 조정을 해준다.
            pos.y = (stageRealSize.y - y) * CHIPSET_SIZE.y -
                stageRealSize.y * CHIPSET_SIZE.y * 0.5f - (CHIPSET_SIZE.y * 0.5f);

            return pos;
        }

        /// <summary>
        /// 일정시간 후에 창을 닫는다.
        /// </summary>
        private IEnumerator WaitAndClose()
        {
            // The wait runs on this popup's own coroutine, so it ends if the object is destroyed
            // first.
            yield return new WaitForSeconds(SHOW_DURATION);
            ClosePopup();
        }
    }
}
