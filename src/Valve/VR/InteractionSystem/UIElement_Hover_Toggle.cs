/*
 * Toggle-style hover button for the play-mode and game-type choices, which knows its role only
 * from its GameObject name: BtnSingle, BtnOnline, BtnSix or BtnUnlimit. Selecting one writes the
 * matching value into VRConfig, saves both playmode and gametype to PlayerPrefs, and redraws
 * itself and the button passed in, so each shows matImg[1] when its setting is current and
 * matImg[0] otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Valve.VR.InteractionSystem
{
    public class UIElement_Hover_Toggle : UIElement_Hover
    {
        [SerializeField]
        private Image[] imgState;
        [SerializeField]
        private Material[] matImg;

        public void DrawUI()
        {
            // Each branch needs both the name and the current setting to match; any other name, or
            // a setting that differs, falls through to matImg[0], so matImg needs at least two
            // entries.
            if (this.gameObject.name.Equals("BtnSingle") && VRConfig.playmode == 0)
            {
                for (int i = 0; i < imgState.Length; i++)
                {
                    imgState[i].material = matImg[1];
                }
                
            }
            else if (this.gameObject.name.Equals("BtnOnline") && VRConfig.playmode == VRConfig.Playmode.Classroom)
            {
                for (int i = 0; i < imgState.Length; i++)
                {
                    imgState[i].material = matImg[1];
                }                
            }
            else if (this.gameObject.name.Equals("BtnSix") && VRConfig.gametype == (int)VRConfig.GameType.Time)
            {
                for (int i = 0; i < imgState.Length; i++)
                {
                    imgState[i].material = matImg[1];
                }
            }
            else if (this.gameObject.name.Equals("BtnUnlimit") && VRConfig.gametype == 1)
            {
                for (int i = 0; i < imgState.Length; i++)
                {
                    imgState[i].material = matImg[1];
                }
            }
            else
            {
                for (int i = 0; i < imgState.Length; i++)
                {
                    imgState[i].material = matImg[0];
                }
            }
        }

        /// <summary>
        /// A name other than the four leaves VRConfig unchanged but still saves both current values
        /// again.
        /// </summary>
        public void OnSelectPlayMode(UIElement_Hover_Toggle other)
        {
            if(this.gameObject.name.Equals("BtnSingle"))
            {
                VRConfig.playmode = 0;
            }
            else if (this.gameObject.name.Equals("BtnOnline"))
            {
                VRConfig.playmode = VRConfig.Playmode.Classroom;
            }
            else if (this.gameObject.name.Equals("BtnSix"))
            {
                VRConfig.gametype = (int)VRConfig.GameType.Time;
            }
            else if (this.gameObject.name.Equals("BtnUnlimit"))
            {
                VRConfig.gametype = 1;
            }
            PlayerPrefs.SetInt("playmode", VRConfig.playmode);
            PlayerPrefs.SetInt("gametype", VRConfig.gametype);
            PlayerPrefs.Save();
            // When BtnSingle is clicked, playmode becomes 0, so its own DrawUI matches the first
            // branch and gives matImg[1]; other is then redrawn against the new value.
            DrawUI();
            other.DrawUI();
        }
    }
}
