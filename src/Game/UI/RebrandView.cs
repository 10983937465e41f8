/*
 * Shows a store's rebrand state: whether it is locked, whether enough fans have been gathered, how
 * many times it has been rebranded, and fan progress toward the next rebrand. SetData stores the
 * callback that the rebrand button's OnRebrand invokes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Game;
using Game.Model;
using IntXLib;

namespace Game.UI
{
	public class RebrandView : MonoBehaviour
	{
		[SerializeField] private Text title;

		[SerializeField] private GameObject lockedView;
		[SerializeField] private GameObject notEnoughFans;
		[SerializeField] private Button rebrandButton;

		[SerializeField] private GameObject progressBar;
		[SerializeField] private Image progressBarFill;
		[SerializeField] private Image icon;
		[SerializeField] private Text progressStatus;
		
		[SerializeField] private Text rebrandCounter;

		[SerializeField] private string progressBarText;
		
		private Action onRebrand;
		
		public RebrandView SetData (Store model, Action onRebrand)
		{
			icon.sprite = SpritePool.Get(model.sprite);
			title.text = model.name;

			lockedView.SetActive(!model.Unlocked);
			rebrandButton.gameObject.SetActive(model.Unlocked);
			rebrandButton.interactable = model.CanRebrand;
			// The fans warning appears only when the button is shown but disabled.
			notEnoughFans.SetActive(rebrandButton.gameObject.activeInHierarchy && !rebrandButton.interactable);

			progressBar.SetActive(model.Unlocked);
			rebrandCounter.gameObject.SetActive(model.rebranded > 0);
			rebrandCounter.text = "Rebranded ";
			// One and two are written as words; any other count, including zero on the hidden
			// label, uses the number.
			if (model.rebranded == 1)
				rebrandCounter.text += "Once";
			else if (model.rebranded == 2)
				rebrandCounter.text += "Twice";
			else
				rebrandCounter.text += model.rebranded + " times";
			var fans = (IntX)0;
			// DivideModulo returns the quotient and outputs the remainder. With 30 fans of 100
			// required, the quotient is 0 and fans stays 30, filling 0.3. With 250 fans the
			// quotient is 2, so fans is clamped to 100 and the bar is full.
			if (IntX.DivideModulo(model.Fans, model.FansRequiredToRebrand, out fans) >= 1)
				fans = model.FansRequiredToRebrand;
			progressBarFill.fillAmount = (long)fans / float.Parse(model.FansRequiredToRebrand.ToString());
			progressStatus.text = string.Format(progressBarText, model.Fans, model.FansRequiredToRebrand);
			
			this.onRebrand = onRebrand;
			return this;
		}

		public void OnRebrand ()
		{
			onRebrand();
		}
	}
}
