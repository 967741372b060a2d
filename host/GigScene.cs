using System.Collections.Generic;
using SonicBloom.Koreo;
using SonicBloom.Koreo.Players;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    public static partial class Scenes
    {
        // Build indices 1-3 (Constants.Scenes LocalPub, WhereHaus, Free): one builder serves all three.
        // The persistent managers come from the hub; a gig started straight into this scene uses GigInitials' test gig.
        private static void BuildGig()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(0, 5, -10);

            GigDecks();
            GigMusic();
            GigRecordBags();
            GigDancers();
            GigMixing();
            Root<ScoreSystem>();
            GigUi();
            Root<GlowCubeScript>().gameObject.AddComponent<MeshRenderer>();
            Root<CrossFaderHandler>();
            Root<GigInitials>();
            GigMenus();
        }

        // A bare object under a parent, at a local position.
        private static Transform Spot(Component parent, string name, Vector3 localPosition)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = localPosition;
            return go.transform;
        }

        private static void GigDecks()
        {
            GameController game = Root<GameController>();
            VinylPlayerHandler left = Deck(game, "LeftDeck", Constants.LeftRight.Left, -3);
            VinylPlayerHandler right = Deck(game, "RightDeck", Constants.LeftRight.Right, 3);
            MixerObjectHandler mixer = Child<MixerObjectHandler>(game, "Mixer");
            mixer.gameObject.AddComponent<BoxCollider>();
            game.LeftVinylPlayer = left;
            game.RightVinylPlayer = right;
            game.mixer = mixer;
        }

        private static VinylPlayerHandler Deck(GameController game, string name, Constants.LeftRight side, float x)
        {
            VinylPlayerHandler deck = Child<VinylPlayerHandler>(game, name).Set("_playerSide", side);
            deck.gameObject.AddComponent<Animator>();
            deck.gameObject.AddComponent<BoxCollider>();
            deck.transform.localPosition = new Vector3(x, 0, 0);
            return deck;
        }

        // The player prefab: a Koreographer on the root and one SimpleMusicPlayer a song part (player i loads part i).
        private static void GigMusic()
        {
            MusicController music = Root<MusicController>();
            var players = new GameObject("MusicPlayers");
            players.AddComponent<Koreographer>();
            foreach (string part in new[] { "Intro", "Main", "Outro" })
            {
                var player = new GameObject(part + "Player");
                player.transform.SetParent(players.transform, false);
                player.AddComponent<AudioSource>();
                player.AddComponent<SimpleMusicPlayer>();
            }
            music.MusicPlayerPrefab = EngineHost.MakePrefab(players);
        }

        // Two bags with their spawn spots, four fly-in spots, and the record prefab (a vinyl child first).
        private static void GigRecordBags()
        {
            RecordBagHandler handler = Root<RecordBagHandler>();
            var record = new GameObject("Record");
            record.AddComponent<MeshRenderer>();
            record.AddComponent<RecordController>();
            var vinyl = new GameObject("Vinyl");
            vinyl.transform.SetParent(record.transform, false);
            vinyl.AddComponent<MeshRenderer>();
            vinyl.AddComponent<CircleCollider2D>();
            vinyl.AddComponent<VinylHandler>();
            RecordController controller = record.GetComponent<RecordController>();
            GameObject info = Hidden(controller, "Info"), timer = Hidden(controller, "Timer");
            controller.Set("_infoParent", info).Set("_levelNumberText", Child<Text>(info.transform, "LevelNumber"))
                .Set("_timerParent", timer).Set("_timerText", Child<Text>(timer.transform, "TimerText"));
            GameData.Apply(controller);

            var bags = new RecordBag[2];
            var spawns = new Transform[2];
            for (int i = 0; i < 2; i++)
            {
                bags[i] = Child<RecordBag>(handler, "RecordBag" + i).Set("_bagIndex", i);
                bags[i].transform.localPosition = new Vector3(i == 0 ? -6 : 6, 0, -2);
                spawns[i] = Spot(bags[i], "Spawn", Vector3.zero);
            }
            var flyIn = new List<Transform>();
            for (int i = 0; i < 4; i++) flyIn.Add(Spot(handler, "FlyInSpot" + i, new Vector3(-3 + 2 * i, 2, -3)));
            handler.Set("_redordPrefab", EngineHost.MakePrefab(record)).Set("_spawnpoints", spawns).Set("recordBags", bags)
                .Set("_flyInSpots", flyIn).Set("_recordCooldownSeconds", 10f);
        }

        // Eight wall spots, the dancer prefab and one model with a texture a colour; the floor's four group pivots; four bars.
        private static void GigDancers()
        {
            DancerController dancers = Root<DancerController>();
            var wall = new GameObject("DancerSpawnPoints");
            for (int i = 0; i < 8; i++) Spot(wall.transform, "SpawnPoint" + i, new Vector3(-7 + 2 * i, 0, 10));

            var dancer = new GameObject("Dancer");
            dancer.AddComponent<NavMeshAgent>();
            Dancer script = dancer.AddComponent<Dancer>();
            GameData.Apply(script);
            Spot(dancer.transform, "DanceOMeter", Vector3.up * 2).gameObject.AddComponent<RotateTowardsCameraScript>();
            GameObject arrow = Spot(dancer.transform, "DirectionArrow", Vector3.up * 2).gameObject;
            arrow.AddComponent<Image>();
            script.Set("_directionArrowScript", arrow.AddComponent<MeterArrowScript>());

            var model = new GameObject("DancerModel");
            model.AddComponent<Animator>();
            Spot(model.transform, "Body", Vector3.zero).gameObject.AddComponent<SkinnedMeshRenderer>();
            var textures = new List<Texture>();
            foreach (string colour in System.Enum.GetNames(typeof(Constants.RecordAndDancerColors)))
                textures.Add(new Texture2D(4, 4) { name = "Dancer" + colour });

            dancers.Set("_dancerSpawnPointParent", wall).Set("_prefabDancer", EngineHost.MakePrefab(dancer))
                .Set("DancerModels", new List<DancerController.DancerModel>
                {
                    new DancerController.DancerModel { DancerObject = EngineHost.MakePrefab(model), ColorTextures = textures }
                });

            DancefloorHandler floor = Root<DancefloorHandler>();
            var pivots = new GameObject("GroupPositions");
            for (int i = 0; i < 4; i++) Spot(pivots.transform, "Pivot" + i, new Vector3(-3 + 2 * i, 0, 3));
            floor.Set("_groupPositionsParent", pivots);

            DancingBarHandler bars = Root<DancingBarHandler>();
            for (int i = 0; i < 4; i++)
            {
                DancingBar bar = Child<DancingBar>(bars, "DancingBar" + i);
                bar.gameObject.AddComponent<Animator>();
                bar.gameObject.AddComponent<LayoutGroup>();
                bar.gameObject.AddComponent<LayoutGroupToggler>();
                for (int j = 0; j < 10; j++) Spot(bar, "Bar" + j, Vector3.zero).gameObject.AddComponent<Image>();
            }
        }

        // Three lines (x -1, 0, 1; 8 long) under the mode's parent, each with a trigger on its hitting zone; the hitting
        // line at y -2. A marker (0.5 high) touches a zone (0.1 high) within 0.3 of its middle; the buffer gate sits 0.15 above that, so a tap
        // while a marker is between the gate and the zone is a miss, yet the marker after one in the zone (a beat, at
        // least 0.75 units, behind) is still above the gate. A pool of markers kept away from the zones.
        private static void GigMixing()
        {
            MixingModeController mixing = Root<MixingModeController>();
            Transform parent = Spot(mixing, "MixingMode", Vector3.zero);
            var lines = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                lines[i] = Spot(parent, "Line0" + (i + 1), new Vector3(i - 1, 0, 0));
                lines[i].gameObject.AddComponent<SpriteRenderer>().size = new Vector2(0.5f, 8);
                Transform zone = Spot(lines[i], "HittingZone", new Vector3(0, -2, 0));
                BoxCollider trigger = zone.gameObject.AddComponent<BoxCollider>();
                trigger.isTrigger = true;
                trigger.size = new Vector3(1, 0.1f, 1);
                zone.gameObject.AddComponent<MixingHittingAreaTrigger>();
            }
            // The centre point (tutorial: "marker in the middle"): a thin trigger across the lines under the zones (touching
            // none) that a marker reaches with its middle on the hitting line, still in its zone.
            Transform centre = Spot(parent, "CenterPoint", new Vector3(0, -2.3f, 0));
            BoxCollider centreCollider = centre.gameObject.AddComponent<BoxCollider>();
            centreCollider.isTrigger = true;
            centreCollider.size = new Vector3(3, 0.1f, 1);
            centre.gameObject.AddComponent<MixingModeCenterPointScript>();

            var marker = new GameObject("HitMarker");
            marker.transform.localScale = Vector3.one * 0.5f;
            SpriteRenderer sprite = marker.AddComponent<SpriteRenderer>();
            marker.AddComponent<BoxCollider>();
            marker.AddComponent<MixingHitMarker>().Set("_mySpriteRenderer", sprite);

            var effect = new GameObject("SuccessHitEffect");
            effect.AddComponent<SuccessHitEffectScript>();
            effect.AddComponent<ParticleSystem>();

            mixing.Set("_parentObject", parent.gameObject).Set("_line01", lines[0]).Set("_line02", lines[1]).Set("_line03", lines[2])
                .Set("_hittingLineTransform", Spot(parent, "HittingLine", new Vector3(0, -2, 0)))
                .Set("_bufferGateTransform", Spot(parent, "BufferGate", new Vector3(0, -1.55f, 0)))
                .Set("_markerPoolParent", Spot(mixing, "MarkerPool", new Vector3(0, 50, 0)))
                .Set("_amountOfMarkersInPool", 30)
                .Set("_markerPrefab", EngineHost.MakePrefab(marker))
                .Set("_successHitEffectPrefab", EngineHost.MakePrefab(effect));
        }

        private static void GigUi()
        {
            GigUiHandler ui = Root<GigUiHandler>();
            var reward = new GameObject("RewardText");
            GameData.Apply(reward.AddComponent<RewardTextScript>());
            ui.Set("RewardTextPrefab", EngineHost.MakePrefab(reward));

            GigSmileysHandler smileys = Root<GigSmileysHandler>();
            smileys.gameObject.AddComponent<ContentSizeFitter>();
            smileys.gameObject.AddComponent<LayoutGroup>();
            smileys.Set("_smileyImages", Smileys(smileys, true));
        }

        // A text that starts disabled.
        private static TMPro.TMP_Text Revealed(Component parent, string name)
        {
            TMPro.TMP_Text text = Child<TMPro.TMP_Text>(parent, name);
            text.enabled = false;
            return text;
        }

        // Five smiley images; framed ones sit each in a frame the gig hides by difficulty.
        private static Image[] Smileys(Component parent, bool framed = false)
        {
            var images = new Image[5];
            for (int i = 0; i < 5; i++)
            {
                Component holder = framed ? Spot(parent, "Smiley" + (i + 1), Vector3.zero) : parent;
                images[i] = Child<Image>(holder, framed ? "Fill" : "Smiley" + (i + 1));
            }
            return images;
        }

        // GigUiMenu opens first; the pause and ending menus carry their canvases, the ending one its leaderboard rows.
        private static void GigMenus()
        {
            MenuManager menus = Root<MenuManager>();
            GigUiMenu hud = new GameObject("GigUiMenu").AddComponent<GigUiMenu>();
            hud.gameObject.AddComponent<Canvas>();
            // The debug overlay: a beat count a deck, shown from the pause menu.
            GameObject overlay = Hidden(hud, "DebugOverlay");
            foreach (var side in new[] { Constants.LeftRight.Left, Constants.LeftRight.Right })
                Child<Text>(overlay.transform, side + "BeatCount").gameObject.AddComponent<DebugBeatCountScript>().Set("_playerSide", side);
            hud.Set("_debugOverlay", overlay);
            Child<Button>(hud, "PauseButton").onClick.AddListener(hud.PauseClicked);
            GameData.Apply(hud);
            menus.StartMenu = EngineHost.MakePrefab(hud.gameObject);

            GigPauseMenu pause = MenuPrefab<GigPauseMenu>(menus, true);
            pause.gameObject.AddComponent<Canvas>();
            GameObject dialog = Hidden(pause, "ConfirmationDialog");
            pause.Set("_confirmationDialog", dialog).Set("_conseText", Child<Text>(dialog.transform, "ConsequencesText"));
            Child<Button>(pause, "ContinueButton").onClick.AddListener(pause.ContinueButtonClicked);
            Child<Button>(pause, "QuitButton").onClick.AddListener(pause.QuitGigButtonClicked);
            Child<Button>(dialog.transform, "YesButton").onClick.AddListener(pause.DialogYesButtonClicked);
            Child<Button>(dialog.transform, "NoButton").onClick.AddListener(pause.DialogNoButtonClicked);
            Child<Button>(pause, "DebugOverlayButton").onClick.AddListener(pause.ShowDebugOverlay);

            GigEndingMenu ending = MenuPrefab<GigEndingMenu>(menus, false);
            ending.gameObject.AddComponent<Canvas>();
            // The results are revealed one by one: points and fame texts are enabled, the other rows shown.
            GameObject smileysParent = Hidden(ending, "SmileysParent");
            SmileysHandler endSmileys = Child<SmileysHandler>(smileysParent.transform, "Smileys");
            ending.Set("_smileysParent", smileysParent).Set("pointsText", Revealed(ending, "Points")).Set("fameText", Revealed(ending, "Fame"));
            foreach (string row in new[] { "fee", "bonus", "total" })
                ending.Set(row + "Text", Child<TMPro.TMP_Text>(Hidden(ending, row + "Row").transform, row + "Text"));
            endSmileys.Set("_smileys", Smileys(endSmileys));
            Child<Button>(ending, "ContinueButton").onClick.AddListener(ending.ContinueClicked);
            GigEndLeaderboardHandler board = Child<GigEndLeaderboardHandler>(ending, "Leaderboard");
            for (int i = 0; i < 6; i++)
            {
                // A row's smileys start off; SetupRow lights the scored ones.
                GigEndLeaderboardRowScript row = Child<GigEndLeaderboardRowScript>(board, "Row" + i);
                Image[] rowSmileys = Smileys(row);
                foreach (Image smiley in rowSmileys) smiley.enabled = false;
                row.Set("smileys", rowSmileys);
            }
            ending.Set("_smileysHandler", endSmileys).Set("gigEndLeaderboardHandler", board);
            GigDialog();
        }

        // The dialog the ad offer speaks in (a bubble prefab with its button and label), unless one persists (tutorial).
        private static void GigDialog()
        {
            if (DialogHandler.Instance) return;
            var bubble = new GameObject("SpeechBubble");
            bubble.AddComponent<SpeechBubbleScript>();
            Root<DialogHandler>().Set("speechBubblePrefab", EngineHost.MakePrefab(bubble));
        }
    }
}
