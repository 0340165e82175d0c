// What Resources hands out: blank placeholder sounds (a name and a length, no samples) and
// pictures, and the prefabs (Kitchen.cs and the files beside it). The art and sound files are not
// part of this project.
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static class Assets
    {
        /// <summary>Seconds a narration clip lasts.</summary>
        public const float NarrationLength = 2f;

        /// <summary>The clips of SoundMgr's lstAudioSF, as SoundFail and SoundSuccess index them.</summary>
        public static AudioClip[] Cues;
        public static AudioClip[] Music;

        public static void Register()
        {
            // Step narration per lesson: one clip a step, as far as SoundMgr.PlaySound times them.
            // PlaySound starts the study result after the last clip: the sandwich ends there (step
            // 9, after the sauce); ramen and steak end by their last action (DropBowlEvent,
            // DropSteakEvent), so their last clip follows that step.
            Narration(ThemaInfo.Pre_Tomato, 7);
            Narration(ThemaInfo.Pre_Pineapple, 7);
            Narration(ThemaInfo.Cook_Tomato_Juice, 7);
            Narration(ThemaInfo.Cook_Pineapple_Juice, 7);
            Narration(ThemaInfo.Cook_Sandwich, 10);
            Narration(ThemaInfo.Cook_Ramen, 10);
            Narration(ThemaInfo.Cook_Steak, 12);
            // Free study: an introduction, then one clip per lesson (lesson number + 1).
            for (int i = 0; i < 8; i++) Clips("Sound/Free", NarrationLength, "free_" + i.ToString("00"));
            Clips("Sound/Effect2", 1f, System.Enum.GetNames(typeof(SoundEffect)));
            Cues = new[] { AudioClip.Blank("Fail", 1f), AudioClip.Blank("ExplainPlay", 1f), AudioClip.Blank("Success", 1f), AudioClip.Blank("StudyResult", 1f), AudioClip.Blank("Success_Event", 1f) };
            Music = new[] { AudioClip.Blank("Game", 60f), AudioClip.Blank("Game2", 60f) };
            // A guest's order: the dish and its recipe, one picture per order code, in name order.
            string[] dishes = { "0_TomatoJuice", "1_PineappleJuice", "2_Sandwich", "3_Ramen", "4_Steak" };
            foreach (string dish in dishes)
                foreach (string folder in new[] { "Textures/Stroke/", "Textures/Recipe/" }) Engine.RegisterAsset(folder + dish, new Texture { name = dish });
            Kitchen.Register();
        }

        static void Narration(ThemaInfo thema, int steps)
        {
            for (int i = 0; i < steps; i++) Clips("Sound/Thema/" + thema, NarrationLength, thema + "_" + i.ToString("00"));
        }
    }
}
