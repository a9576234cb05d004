/*
 * Draws a single stage object as one icon inside the stage-selection preview. Init keeps the
 * prefab's scale across parenting, picks a sprite name from the object type and sizes the image to
 * half the sprite's pixel size. Blocks are tinted with the colour of the current stage group, and
 * obstacles get a fixed grey.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectBB
{
    /// <summary>
    /// 스테이지 선택에서 보는 미리보기에 사용하는 칩셋.
    /// </summary>
    public class PreviewChipset : MonoBehaviour
    {
        // Variables

        public Image chipsetImage;

        // Functions

        private PreviewChipset() { }

        /// <summary>
        /// 칩셋을 생성한다.
        /// </summary>
        public static PreviewChipset Create(StageObjectData objectData, Vector3 localPos,
            GameObject parent = null)
        {
            // Loads the prefab and initialises it right away; the prefab must carry a
            // PreviewChipset component.
            var chipset = (Instantiate(Resources.Load("Prefabs/PlayScene/PreviewChipset")) as GameObject).GetComponent<PreviewChipset>();

            chipset.Init(objectData, localPos, parent);

            return chipset;
        }

        /// <summary>
        /// 초기화를 실행한다.
        /// </summary>
        public void Init(StageObjectData objectData, Vector3 localPos, GameObject parent = null)
        {
            // SetParent keeps world scale by default and so rewrites localScale; saving the scale
            // first lets the prefab's own scale be restored.
            var originScale = transform.localScale;

            if (parent != null)
            {
                transform.SetParent(parent.transform);
            }

            transform.localScale = originScale;
            transform.localPosition = localPos;

            // A type not listed below leaves the name null, and null is what gets passed to the
            // sprite lookup.
            string imageName = null;

            switch (objectData.type)
            {
                // All rectangular block kinds, with or without armor and fixed or not, share one
                // square image.
                case enObjectType._BLOCK_START:
                case enObjectType.BLOCK_ARMOR_OPEN:
                case enObjectType.BLOCK_ARMOR_CLOSED:
                case enObjectType.BLOCK_FIXED:
                case enObjectType.BLOCK_FIXEDARMOR_OPEN:
                case enObjectType.BLOCK_FIXEDARMOR_CLOSED:
                    imageName = "BlockImageRect";
                    break;
                case enObjectType.BLOCK_TRI_LD:
                    imageName = "BlockImageLD";
                    break;
                case enObjectType.BLOCK_TRI_LU:
                    imageName = "BlockImageLU";
                    break;
                case enObjectType.BLOCK_TRI_RD:
                    imageName = "BlockImageRD";
                    break;
                case enObjectType.BLOCK_TRI_RU:
                    imageName = "BlockImageRU";
                    break;
                case enObjectType.BLOCK_BOMB:
                    imageName = "BlockImageBomb";
                    break;
                case enObjectType.ITEM_FORCEUP:
                    imageName = "ItemImageForceup";
                    break;
                case enObjectType._ITEM_START:
                    // The item's value becomes part of the sprite name: a value of 3 gives
                    // "ItemImageGainball3".
                    imageName = string.Format("ItemImageGainball{0}", objectData.value);
                    break;
                case enObjectType.ITEM_XLASER:
                    imageName = "ItemImageXLaser";
                    break;
                case enObjectType.ITEM_YLASER:
                    imageName = "ItemImageYLaser";
                    break;
                case enObjectType._OBSTACLE_START:
                    imageName = "BlockImageRect";
                    break;
            }

            var sprite = SpriteList._GetSprite(imageName);
            chipsetImage.sprite = sprite;
            // The image is half the sprite's pixel size: a 60×60 sprite becomes 30×30.
            chipsetImage.GetComponent<RectTransform>().sizeDelta = sprite.rect.size * 0.5f;

            if (objectData.IsBlock())
            {
                // Stages are grouped in tens: stages 1–10 give level 0, 11–20 give 1, and stage 25
                // gives 2.
                var stageLevel = (PlayScene.GetInstance().GetStageData().stageNumber - 1) / 10;
                // The modulo wraps the level around the colour list: with 3 colours, level 3 uses
                // colour 0 again.
                var stageMode = stageLevel % PlayScene.STAGEMODE_COLOR_LIST.Length;
                var curGroupColorName = PlayScene.STAGEMODE_COLOR_LIST[stageMode];
                var blockColor = BlockColorList.GetInstance().GetBlockColor(curGroupColorName);

                // Blocks use the maxColor of their group's colour entry.
                chipsetImage.color = blockColor.maxColor;
            }
            else if (objectData.type == enObjectType._OBSTACLE_START)
            {
                // Obstacles get a fixed equal-channel grey instead of a group colour.
                chipsetImage.color = new Color(0.5882353f, 0.5882353f, 0.5882353f);
            }
        }
    }
}
