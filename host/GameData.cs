// The game's asset data, which Unity keeps in ScriptableObject assets and inspector lists that are not in the repository:
// the smallest set that exercises every job, handed to each manager's serialized fields as a scene's inspector would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SonicBloom.Koreo;
using SonicBloom.Koreo.Players;
using UnityEngine;
using static Constants;
using Line = MixingModeController.LineSetups;

namespace Host
{
    internal static class GameData
    {
        // Every song part is one clip of 16 beats at 120 BPM (the mixing markers count the beats of a part from 0 to 15).
        private const int SampleRate = 44100;
        private const int SamplesPerBeat = SampleRate / 2;
        private const int BeatsPerPart = 16;

        private static Assets s_assets;

        // Drops the last run's assets: a Koreography remembers the music players that loaded it.
        public static void Reset()
        {
            s_assets = null;
        }

        // Sets the asset data of a component the way its scene has it; other components are left alone.
        public static void Apply(Component c)
        {
            Assets a = s_assets ?? (s_assets = new Assets());
            switch (c)
            {
                case RecordBank bank:
                    bank.Set("_records", a.Records.ToArray());
                    break;
                case RecordValues values:
                    values.Set("_descriptionClub", "Club records hit hard: more impact on each clubber.")
                        .Set("_descriptionRadio", "Radio records reach far: more clubbers at once.")
                        .Set("_recordStatValues", RecordStatValues());
                    break;
                case StartingItems items:
                    items.Set("startingRecords", new[] { 1, 2, 3, 4, 7, 5 }.Select(id => a.Upgradeable(id, 0, 1)).ToArray());
                    break;
                case UpgradeHandler upgrades:
                    upgrades.Set("_upgradeSetups", a.UpgradeSetups.ToArray()).Set("_requiredCopiesToUp", new[] { 2, 4, 6, 10, 15 })
                        .Set("_commonMaxLevel", 5).Set("_rareMaxLevel", 4).Set("_epicMaxLevel", 3).Set("_legendaryMaxLevel", 2);
                    break;
                case GigSetupHandler gigs:
                    gigs.Set("_gigs", a.Gigs.ToArray()).Set("_fameToUnlockClubs", new List<int> { 0, 20, 60 });
                    break;
                case GigInitials initials:
                    initials.Set("_gigSetup", a.TestGig).Set("_gigSetupTest", a.TestGig).Set("testDifficultyLevel", DifficultyLevel.Easy);
                    break;
                case Store store:
                    store.Set("_itemsForSale", new List<StoreItemRecordScriptableObject>(a.RecordsForSale))
                        .Set("_gemsToCashItemsForSale", new List<StoreItemGemsToCashScriptableObject>(a.GemsToCash))
                        .Set("_percentageToDrawFromAllRecords", 0.5f).Set("_amountOfFreebies", 1)
                        .Set("_restockCurrency", CurrencyTypes.Gems).Set("_restockPrice", 20);
                    break;
                case IAPHandler iap:
                    iap.Set("_iapProducts", new List<StoreItemIAPScriptableObject> { a.GemPack })
                        .Set("_iapBundles", new List<StoreItemIAPScriptableObject> { a.Bundle });
                    break;
                case PromoPackageMenu promo:
                    promo.Set("_promoPackageValues", new PromoPackageMenu.PromoPackageValues { CashGigRewardMultiplier = 2, Gems = 5, RecordsToDraw = 2 });
                    break;
                case AdsManager ads:
                    ads.Set("_carAdCashAmountMultiplier", 20f);
                    break;
                case ScoreSystem score:
                    score.Set("easyMultiplier", 10f).Set("normalMultiplier", 15f).Set("hardMultiplier", 20f);
                    break;
                case MixingModeController mixing:
                    mixing.Set("easyPrimaryDifficultySetup", Lines((Line.Left, 40), (Line.Right, 40), (Line.Empty, 20)))
                        .Set("easySecondaryDifficultySetup", Lines((Line.Middle, 40), (Line.Empty, 60)))
                        .Set("normalPrimaryDifficultySetup", Lines((Line.Left, 35), (Line.Right, 35), (Line.Middle, 10), (Line.Double, 10), (Line.Empty, 10)))
                        .Set("normalSecondaryDifficultySetup", Lines((Line.Left, 20), (Line.Middle, 20), (Line.Right, 20), (Line.Empty, 40)))
                        .Set("hardPrimaryDifficultySetup", Lines((Line.Left, 30), (Line.Right, 30), (Line.Middle, 15), (Line.Double, 20), (Line.Empty, 5)))
                        .Set("hardSecondaryDifficultySetup", Lines((Line.Left, 25), (Line.Middle, 25), (Line.Right, 25), (Line.Double, 10), (Line.Empty, 15)));
                    break;
                case TutorialController tutorial:
                    tutorial.tutorialBag01 = new[] { a.Record(1), a.Record(2), a.Record(3), a.Record(4) };
                    tutorial.tutorialBag02 = new[] { a.Record(5), a.Record(6), a.Record(7), a.Record(8) };
                    break;
                case TutorialChapter02 mixingLesson:
                    mixingLesson.Set("firstRecordToPlay", a.Record(1)).Set("secondRecordToPlay", a.Record(3)).Set("gigSetupToUse", a.MixingLesson);
                    break;
                case TutorialChapter03 firstNight:
                    firstNight.Set("gigSetupToUse", a.FirstNight);
                    break;
                case TutorialChapter04 firstGig:
                    firstGig.Set("tutorialGigSetup", a.Gigs[0]);
                    break;
                case DelayAdjustmentController calibration:
                    SetCalibrationSong(calibration.GetComponent<SimpleMusicPlayer>(), a);
                    break;
                case SimpleMusicPlayer player when player.GetComponent<DelayAdjustmentController>() != null:
                    SetCalibrationSong(player, a);
                    break;
            }
        }

        // The delay calibration plays its song from the music player beside its controller (whichever of the two comes first).
        private static void SetCalibrationSong(SimpleMusicPlayer player, Assets a)
        {
            if (player != null) player.Set("koreography", a.CalibrationSong);
        }

        // Per rarity: drop rate in the daily deals, and per type impact, reach and price. Club hits harder, Radio reaches further.
        private static IList RecordStatValues()
        {
            Type setupType = typeof(RecordValues).GetNestedType("RecordSetups", BindingFlags.NonPublic);
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(setupType));
            (RecordRarity rarity, int dropRate, float impact, float reach, int price)[] table =
            {
                (RecordRarity.Common, 60, 5f, 3f, 100),
                (RecordRarity.Rare, 25, 7f, 4f, 250),
                (RecordRarity.Epic, 10, 9f, 5f, 600),
                (RecordRarity.Legendary, 5, 11f, 6f, 1500),
            };
            foreach (var row in table)
            {
                var stats = new List<RecordValues.RecordStats>
                {
                    new RecordValues.RecordStats { RecordType = RecordTypes.Club, Impact = row.impact + 1, Reach = row.reach - 1, Price = row.price },
                    new RecordValues.RecordStats { RecordType = RecordTypes.Radio, Impact = row.impact - 1, Reach = row.reach + 1, Price = row.price },
                    new RecordValues.RecordStats { RecordType = RecordTypes.Crossover, Impact = row.impact, Reach = row.reach, Price = row.price },
                };
                list.Add(Activator.CreateInstance(setupType, true).Set("RecordRarity", row.rarity).Set("DropRatePercentage", row.dropRate)
                    .Set("RecordStatses", stats));
            }
            return list;
        }

        // The mixing markers' lanes with the chance of each, one table per difficulty and stage.
        private static Array Lines(params (Line line, int chance)[] rows)
        {
            Type setupType = typeof(MixingModeController).GetNestedType("DifficultySetup", BindingFlags.NonPublic);
            Array setups = Array.CreateInstance(setupType, rows.Length);
            for (int i = 0; i < rows.Length; i++)
                setups.SetValue(Activator.CreateInstance(setupType, true).Set("lineSetup", rows[i].line).Set("ChancePercentage", rows[i].chance), i);
            return setups;
        }

        // One run's assets, made once and shared by every scene of the run (the menus compare them by reference).
        private sealed class Assets
        {
            public readonly List<RecordCommonScriptableObject> Records = new List<RecordCommonScriptableObject>();
            public readonly List<UpgradeValuesScriptableObject> UpgradeSetups = new List<UpgradeValuesScriptableObject>();
            public readonly List<GigSetupSciptableObject> Gigs = new List<GigSetupSciptableObject>();
            public readonly GigSetupSciptableObject TestGig, MixingLesson, FirstNight;
            public readonly List<StoreItemRecordScriptableObject> RecordsForSale = new List<StoreItemRecordScriptableObject>();
            public readonly List<StoreItemGemsToCashScriptableObject> GemsToCash = new List<StoreItemGemsToCashScriptableObject>();
            public readonly StoreItemIAPScriptableObject GemPack;
            public readonly StoreItemBundleScriptableObject Bundle;
            public readonly Koreography CalibrationSong = Song("Calibration", 120);

            public Assets()
            {
                // Rarity follows the number of colours: one Common, two Rare, three Epic, four Legendary.
                AddRecord(1, "Artist C", "Song 1", RecordTypes.Club, RecordAndDancerColors.Blue);
                AddRecord(2, "Artist A", "Song 2", RecordTypes.Radio, RecordAndDancerColors.Yellow);
                AddRecord(3, "Artist F", "Song 3", RecordTypes.Crossover, RecordAndDancerColors.Pink);
                AddRecord(4, "Artist B", "Song 4", RecordTypes.Club, RecordAndDancerColors.Cyan);
                AddRecord(5, "Artist H", "Song 5", RecordTypes.Radio, RecordAndDancerColors.Pink);
                AddRecord(6, "Artist E", "Song 6", RecordTypes.Crossover, RecordAndDancerColors.Blue);
                AddRecord(7, "Artist D", "Song 7", RecordTypes.Club, RecordAndDancerColors.Yellow, RecordAndDancerColors.Cyan);
                AddRecord(8, "Artist J", "Song 8", RecordTypes.Radio, RecordAndDancerColors.Pink, RecordAndDancerColors.Blue);
                AddRecord(9, "Artist G", "Song 9", RecordTypes.Crossover, RecordAndDancerColors.Cyan, RecordAndDancerColors.Yellow,
                    RecordAndDancerColors.Pink);
                AddRecord(10, "Artist K", "Song 10", RecordTypes.Radio, RecordAndDancerColors.Blue, RecordAndDancerColors.Cyan,
                    RecordAndDancerColors.Yellow);
                AddRecord(11, "Artist I", "Song 11", RecordTypes.Club, RecordAndDancerColors.Pink, RecordAndDancerColors.Cyan,
                    RecordAndDancerColors.Blue, RecordAndDancerColors.Yellow);

                // Indexed by RecordTypes: Club, Radio, Crossover.
                UpgradeSetups.Add(Upgrade("UpgradeSetup_Club", 0.5f, 1f));
                UpgradeSetups.Add(Upgrade("UpgradeSetup_Radio", 1f, 0.5f));
                UpgradeSetups.Add(Upgrade("UpgradeSetup_Crossover", 0.75f, 0.75f));

                // A club's dance-o-meter target is low enough that one record makes a clubber stay (tutorial chapter 3).
                ClubSetupScriptableObject pub = Club(Clubs.LocalPub, 3, 0.1f, 0.2f, 0.3f);
                ClubSetupScriptableObject small = Club(Clubs.SmallClub, 6, 0.15f, 0.3f, 0.45f);
                ClubSetupScriptableObject haus = Club(Clubs.WhereHaus, 9, 0.2f, 0.4f, 0.6f);

                // A club's gigs in rising StarsToUnlock (GameDataHandler.GetHighestUnlockedGigReward relies on it).
                Gigs.Add(Gig(1, pub, 1, "Open Mic", 90, 1));
                Gigs.Add(Gig(2, pub, 2, "Happy Hour", 90, 2, hoursToUnlock: 2));
                Gigs.Add(Gig(3, pub, 3, "Late Lounge", 90, 2, starsToUnlock: 3));
                Gigs.Add(Gig(4, small, 1, "Basement Night", 120, 2));
                Gigs.Add(Gig(5, small, 2, "Weekend Rush", 120, 3, starsToUnlock: 3));
                Gigs.Add(Gig(6, haus, 1, "Warehouse Opening", 120, 4));
                // Level 0 is never saved or posted.
                TestGig = Gig(0, pub, 1, "Test Gig", 60, 1);
                MixingLesson = Gig(0, haus, 0, "Mixing Lesson", 120, 0, tutorial: true);
                FirstNight = Gig(0, pub, 0, "First Night", 90, 0, tutorial: true);

                foreach (RecordCommonScriptableObject record in Records)
                {
                    var item = Create<StoreItemRecordScriptableObject>("StoreItemRecord_" + record.RecordID);
                    item.RecordData = record;
                    item.CurrencyType = CurrencyTypes.Cash;
                    item.Price = new[] { 100, 250, 600, 1500 }[(int)record.RecordRarity];
                    RecordsForSale.Add(item);
                }
                GemsToCash.Add(GemsToCashItem(3, 10));
                GemsToCash.Add(GemsToCashItem(10, 30));

                GemPack = Create<StoreItemIAPScriptableObject>("IAP_GemPack");
                GemPack.ItemName = "Pile of Gems";
                GemPack.Sprite = Art("GemPack");
                GemPack.ProductID = "gems_100";
                GemPack.IosProductID = "gems_100_ios";
                GemPack.AmountOfGems = 100;
                GemPack.CurrencyType = CurrencyTypes.IAP;

                Bundle = Create<StoreItemBundleScriptableObject>("Bundle_Starter");
                Bundle.ItemName = "Starter Bundle";
                Bundle.Sprite = Art("StarterBundle");
                Bundle.ProductID = "bundle_starter";
                Bundle.IosProductID = "bundle_starter_ios";
                Bundle.AmountOfGems = 50;
                Bundle.CurrencyType = CurrencyTypes.IAP;
                Bundle.Discount = "-40%";
                Bundle.RecordsAndAmounts = new List<StoreItemRecordAndAmount>
                {
                    new StoreItemRecordAndAmount { Record = Record(8), Amount = 2 },
                    new StoreItemRecordAndAmount { Record = Record(9), Amount = 1 },
                };
                Bundle.PriceTextColor = Color.white;
                Bundle.DiscountTextColor = Color.yellow;
            }

            public RecordCommonScriptableObject Record(int id)
            {
                return Records.First(r => r.RecordID == id);
            }

            public UpgradeableRecord Upgradeable(int id, int level, int copies)
            {
                RecordCommonScriptableObject record = Record(id);
                return new UpgradeableRecord
                {
                    Record = record,
                    UpgradeData = new UpgradeData { RecordID = id, Level = level, OwnedCopies = copies },
                    UpgradeMultipliers = UpgradeSetups[(int)record.RecordType],
                };
            }

            private void AddRecord(int id, string artist, string song, RecordTypes type, params RecordAndDancerColors[] colours)
            {
                string name = "Record" + id.ToString("00");
                RecordCommonScriptableObject r;
                switch (colours.Length)
                {
                    case 1: r = Create<RecordCommonScriptableObject>(name); break;
                    case 2: r = Create<RecordRareScriptableObject>(name); break;
                    case 3: r = Create<RecordEpicScriptableObject>(name); break;
                    default: r = Create<RecordLegendaryScriptableObject>(name); break;
                }
                r.RecordID = id;
                r.Artist = artist;
                r.SongName = song;
                r.RecordType = type;
                r.RecordAndDancerColor = colours[0];
                if (r is RecordRareScriptableObject rare) rare.SecondRecordAndDancerColor = colours[1];
                if (r is RecordEpicScriptableObject epic) epic.ThirdRecordAndDancerColor = colours[2];
                if (r is RecordLegendaryScriptableObject legendary) legendary.FourthRecordAndDancerColor = colours[3];
                r.Song = new List<Koreography> { Song(name + "_Intro", BeatsPerPart), Song(name + "_Main", BeatsPerPart), Song(name + "_Outro", BeatsPerPart) };
                r.RecordTypeSprite = Art(type + "Icon");
                r.RecordSprite = Art(name + "_Cover");
                r.ImpactSprite = Art(name + "_Impact");
                r.AffectedSprite = Art(name + "_Affected");
                r.RecordLabelMaterial = Blank(name + "_Label");
                r.VinylMaterial = Blank(name + "_Vinyl");
                Records.Add(r);
            }

            private static UpgradeValuesScriptableObject Upgrade(string name, float reach, float impact)
            {
                var u = Create<UpgradeValuesScriptableObject>(name);
                u.ReachMultiplier = reach;
                u.ImpactMultiplier = impact;
                return u;
            }

            private static ClubSetupScriptableObject Club(Clubs club, int danceOMeterMax, float easy, float normal, float hard)
            {
                var c = Create<ClubSetupScriptableObject>("ClubSetup_" + club);
                c.ClubId = (int)club;
                c.DanceOMeterMaxValue = danceOMeterMax;
                c.easyDecreaseRatePerSecond = easy;
                c.normalDecreaseRatePerSecond = normal;
                c.hardDecreaseRatePerSecond = hard;
                return c;
            }

            // Six entries a table, index = stars (0 to 5); the requirements, cash and fame grow with the club.
            private static GigSetupSciptableObject Gig(int levelId, ClubSetupScriptableObject club, int gigId, string name, int seconds,
                int randomDancers, int starsToUnlock = 0, int hoursToUnlock = 0, bool tutorial = false)
            {
                var g = Create<GigSetupSciptableObject>("GigSetup_" + name.Replace(" ", ""));
                int k = club.ClubId;
                g.ClubSetup = club;
                g.GigId = gigId;
                g.LevelId = levelId;
                g.GigTime = seconds;
                g.GigName = name;
                g.FlyerSprite = Art(g.name + "_Flyer");
                g.RandomDancers = randomDancers;
                g.StarRequirements = new[] { 0, 50 * k, 150 * k, 300 * k, 450 * k, 600 * k };
                g.CashFromStars = new[] { 0, 20 * k, 40 * k, 80 * k, 120 * k, 160 * k };
                g.FameFromStars = new[] { 0, 5 * k, 10 * k, 15 * k, 20 * k, 25 * k };
                g.FontSize = 40;
                g.StarsToUnlock = starsToUnlock;
                g.HoursToUnlock = hoursToUnlock;
                g.isTutorial = tutorial;
                return g;
            }

            private static StoreItemGemsToCashScriptableObject GemsToCashItem(int gigs, int gems)
            {
                var item = Create<StoreItemGemsToCashScriptableObject>("GemsToCash_" + gigs);
                item.ItemName = " gigs of cash";
                item.Sprite = Art(item.name);
                item.GigsWorthOfCash = gigs;
                item.CurrencyType = CurrencyTypes.Gems;
                item.Price = gems;
                return item;
            }

            // A silent clip with a "TempoTrack" of one event a beat, from sample 0.
            private static Koreography Song(string name, int beats)
            {
                var track = Create<KoreographyTrack>(name + "_TempoTrack");
                track.EventID = "TempoTrack";
                for (int beat = 0; beat < beats; beat++) track.AddEvent(new KoreographyEvent { StartSample = beat * SamplesPerBeat });
                var song = Create<Koreography>(name);
                song.SourceClip = AudioClip.Create(name, beats * SamplesPerBeat, 1, SampleRate, false);
                song.SampleRate = SampleRate;
                song.SamplesPerBeat = SamplesPerBeat;
                song.Tracks.Add(track);
                return song;
            }

            private static T Create<T>(string name) where T : ScriptableObject
            {
                T so = ScriptableObject.CreateInstance<T>();
                so.name = name;
                return so;
            }

            private static Sprite Art(string name)
            {
                return new Sprite { name = name };
            }

            private static Material Blank(string name)
            {
                return new Material(Shader.Find("Standard")) { name = name };
            }
        }
    }
}
