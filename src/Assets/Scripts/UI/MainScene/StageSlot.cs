/*
 * A pooled stage button in the lobby grid. SetStageData moves it and resets it to a locked,
 * starless look colored by its stage's group of ten, then applies the saved star count, which
 * unlocks it unless negative. Tapping starts that stage through MainScene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ProjectBB
{
    public class StageSlot : MonoBehaviour
    {
		public Image slotBG;

		public Image[] starImage;
		public Sprite starOnSprite;
		public Sprite starOffSprite;

        public Text stageNumberText;
		public Image lockedImage;
		public Button button;

		private int stageNumber;

        private StageSlot() {}

        public static StageSlot Create(GameObject parent=null)
        {
			GameObject go = Instantiate(Resources.Load("Prefabs/MainScene/StageSlot")) as GameObject;
			var mainStageSlot = go.GetComponent<StageSlot>();
			if (parent != null)
			{
				mainStageSlot.transform.SetParent(parent.transform);
			}
			// Scale is reset after reparenting, because SetParent keeps the world scale by
			// default.
			mainStageSlot.transform.localScale = Vector3.one;

            return mainStageSlot;
        }

		public void SetStageData(int _stageNumber, Vector3 localPos)
        {
			this.transform.localPosition = localPos;
            this.stageNumber = _stageNumber;
			this.button.interactable = false;

			this.stageNumberText.text = this.stageNumber.ToString();
            this.lockedImage.gameObject.SetActive(true);
            foreach (var image in this.starImage)
                image.sprite = this.starOffSprite;



            //색깔결정
			int stageType = ((this.stageNumber - 1) / 10) % PlayScene.STAGEMODE_COLOR_LIST.Length;
            string color = PlayScene.STAGEMODE_COLOR_LIST[stageType];
			var blockColorInfo = BlockColorList.GetInstance().GetBlockColor(color);

			this.slotBG.color = blockColorInfo.maxColor;
            this.stageNumberText.color = blockColorInfo.maxColor;
		
            this.SetStar(DataManager.GetInstance().GetStageStar(this.stageNumber));
        }

		public void OnTap()
		{
			SoundManager._PlaySE(ACIndex.SE_BUTTON);
            MainScene.GetInstance().StartStage(this.stageNumber);
		}

		/// <summary>
		/// A negative count leaves the slot locked; 0 to 3 unlocks it and lights the first star
		/// images, e.g. 2 lights images 0 and 1.
		/// </summary>
		public void SetStar(int star)
		{
			if (star < 0)
			{
				return;
			}
			this.button.interactable = true;

			if(this.lockedImage.gameObject.activeInHierarchy)
			{
				this.lockedImage.gameObject.SetActive(false);
			}

			for(int i=0; i < 3; i++)
			{
				if (i < star)
				{
                    this.starImage[i].sprite = this.starOnSprite;
				}
			}
		}
	}
}
