/*
 * Describes one gig as an editable asset. It points to a club setup and lists the gig's dancers,
 * star thresholds, per-star cash and fame rewards, flyer styling and unlock conditions.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GigSetup")]
public class GigSetupSciptableObject : ScriptableObject
{
       
        public ClubSetupScriptableObject ClubSetup;

        public int GigId;

        public int LevelId;

        public int GigTime;

        public string GigName;

        public Sprite FlyerSprite;

        /// <summary>
        /// New assets start with four dancers, one for each listed color, and each asset can change
        /// this list in the editor.
        /// </summary>
        public List<Constants.DancerInit> DancersWithColors = new List<Constants.DancerInit>
        {
                new Constants.DancerInit{Colors = Constants.RecordAndDancerColors.Pink},
                new Constants.DancerInit{Colors = Constants.RecordAndDancerColors.Cyan},
                new Constants.DancerInit{Colors = Constants.RecordAndDancerColors.Blue},
                new Constants.DancerInit{Colors = Constants.RecordAndDancerColors.Yellow}
        };

        [Space]
        public int RandomDancers;
           
        [Header("Star Requirements")]
        public int[] StarRequirements = new int[4];

        [Header("Cash from Stars")]
        public int[] CashFromStars = new int[4];

        [Header("Fame from Stars")]
        public int[] FameFromStars = new int[4];

        [Header("Flyer Setup")]
        public int FontSize;

        /// <summary>
        /// Defaults to opaque white.
        /// </summary>
        public Color32 FontColor = new Color32(255, 255, 255, 255);
        
        public int HoursToUnlock;
        
        [Space] public int StarsToUnlock;

        [Space]
        public bool isTutorial;
}
