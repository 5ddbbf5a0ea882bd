// The start: it plays Unity's part for the scene "mainLocal". It builds the scene's objects with the
// names, paths and components that the scripts look up, fills them from data/, runs the frames and
// sends the clicks it is given. The art is left blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Static state shared by one run: Construire builds the scene, Executer plays one input line,
/// Attendre runs the frames it causes and Etat reports the result.
/// </summary>
public static class Demarrage
{
    /// <summary>The scene loaded last ("mainLocal" when the start builds it).</summary>
    public static string sceneActive;

    /// <summary>
    /// Data files are found beside the running assembly, under its data folder, not under the
    /// working directory.
    /// </summary>
    static string Donnees(string fichier)
    {
        return Path.Combine(AppContext.BaseDirectory, "data", fichier);
    }

    /// <summary>
    /// File.ReadAllLines runs when Lignes is called, so a missing file throws at once; the
    /// filtering and splitting are lazy. Only a line whose very first character is # is skipped.
    /// Fields are split on ';' without trimming, so "1;Echoppe;Nom A;0" gives four fields.
    /// </summary>
    static IEnumerable<string[]> Lignes(string fichier)
    {
        return File.ReadAllLines(Donnees(fichier)).Where(l => l.Trim() != "" && !l.StartsWith("#")).Select(l => l.Split(';'));
    }

    /// <summary>A GameObject at that path under the parent, created with its missing parents.</summary>
    static GameObject Objet(GameObject parent, string chemin, bool actif = true)
    {
        // A null parent starts the walk at the scene root.
        Transform t = parent ? parent.transform : null;
        foreach (string nom in chemin.Split('/'))
        {
            // At the root there is nothing to search, so every first segment is created anew: two
            // calls with the same root name make two root objects. Under a parent, a child of that
            // name is found and reused.
            Transform enfant = t ? t.Find(nom) : null;
            if (!enfant)
            {
                enfant = new GameObject(nom).transform;
                // With worldPositionStays false the new child keeps its local transform values;
                // with t null it stays at the root.
                enfant.SetParent(t, false);
            }
            t = enfant;
        }
        // Only the last object of the path takes actif. Parents created or found on the way keep
        // their own state, so a later call through an inactive object leaves it inactive.
        t.gameObject.SetActive(actif);
        return t.gameObject;
    }

    /// <summary>
    /// Adds a new component to the last object of the path on every call and returns it; callers
    /// reach the object through .gameObject.
    /// </summary>
    static T Composant<T>(GameObject parent, string chemin, bool actif = true) where T : Component, new()
    {
        return Objet(parent, chemin, actif).AddComponent<T>();
    }

    /// <summary>Builds the scene "mainLocal"; the managers wake up last, in the order Unity gives them.</summary>
    public static void Construire()
    {
        // The loop is reset before anything is built, and ChargerScene becomes its scene loader,
        // so a later load of "mainLocal" comes back here and rebuilds everything.
        Boucle.Reinitialiser();
        Boucle.chargeurDeScene = ChargerScene;
        sceneActive = "mainLocal";

        GameObject camera = Objet(null, "Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraNewControlsScript>();
        Composant<AudioSource>(camera, "Ambiance_Generale/Vent");

        // GameManager and Etat look up "Ambiance_Generale" and "Sfx/Start_Station" under this
        // object, so these paths must stay as built here.
        GameObject audioManager = Objet(null, "AudioManager");
        // This forest ambience is shared by every station as its audioAmbianceStation.
        GameObject ambiance = Objet(audioManager, "Ambiance_Station/Ambiance_Foret");
        ambiance.AddComponent<AudioSource>();
        ambiance.AddComponent<AmbianceRandomFXScript>();
        Composant<AudioSource>(ambiance, "Random_1").gameObject.AddComponent<ShuffleFXAmbScript>();
        GameObject generale = Objet(audioManager, "Ambiance_Generale");
        generale.AddComponent<AmbianceRandomFXScript>();
        Composant<AudioSource>(generale, "Oiseaux");
        Composant<AudioSource>(audioManager, "Sfx/Start_Station");

        Objet(null, "Timer").AddComponent<TimerScript>();
        GameObject services = Objet(null, "Services");
        services.AddComponent<GooglePlayFonctionnalitesScript>();
        services.AddComponent<DatabaseServerAPI>();
        // The Coin template is created inactive and handed to the generator as its item.
        Objet(null, "CoinGenerator").AddComponent<ItemsGeneratorScript>().item = Objet(null, "Coin", false);

        // Each builder creates its manager inactive, so no manager starts before all four and the
        // objects they reference exist.
        UIManager uim = ConstruireInterface();
        PlateauManager plateau = ConstruireRoute(ambiance);
        PlayerManager joueurs = ConstruireJoueurs();
        GameManager gm = ConstruireGameManager(audioManager);

        // The managers are switched on in this fixed order: UI, board, players, then the game
        // manager.
        foreach (Component manager in new Component[] { uim, plateau, joueurs, gm })
        {
            manager.gameObject.SetActive(true);
        }
    }

    static UIManager ConstruireInterface()
    {
        // Inactive until Construire switches it on.
        UIManager uim = Objet(null, "UIManager", false).AddComponent<UIManager>();

        GameObject canvas = Objet(null, "Canvas_UI");
        uim.canvas_UI = canvas;
        // Each station panel is created inactive with a child named "Text", the child that
        // OuvrirPanel writes and Etat reads.
        foreach (string panneau in new[] { "Relais_Panel", "Echoppe_Panel", "Temple_Panel", "Rencontre_Panel", "Panorama_Panel", "Classement_Panel", "CharacterPouvoir_Panel" })
        {
            Composant<Text>(Objet(canvas, panneau, false), "Text");
        }
        Composant<Text>(canvas, "Notification_Text");
        // The panel made by the loop is found again by name, since it lives under the canvas,
        // which is not a root.
        uim.characterPouvoir_Panel = canvas.transform.Find("CharacterPouvoir_Panel").gameObject;
        uim.guideFirstInn_Panel = Objet(canvas, "GuideFirstInn_Panel", false);
        uim.kick_Panel = Objet(canvas, "Kick_Panel", false);
        // Built as a root and not under the canvas, so Etat lists it on its own.
        uim.masterClientQuit_Panel = Objet(null, "MasterClientQuit_Panel", false);
        Composant<Text>(uim.masterClientQuit_Panel, "Panel/Text");
        uim.menu_Panel = Objet(canvas, "Menu_Panel", false);
        // Option index follows this list: "select Langue_Dropdown fr" sets value 1.
        Dropdown langues = Composant<Dropdown>(uim.menu_Panel, "Langue_Dropdown");
        langues.options.AddRange(new[] { "en", "fr", "de", "es-ES", "it", "pt-BR", "en-US", "fr-CA" });
        // The handler ignores the new index and passes the dropdown itself to ChangeLanguageGame.
        langues.onValueChanged = v => GameManager.gm.ChangeLanguageGame(langues);
        uim.playerwaitingroom_Panel = Objet(canvas, "PlayerWaitingRoom_Panel", false);
        uim.quitApplicationPanel = Objet(canvas, "QuitApplication_Panel", false);

        // The map and its Points_Panel and Journee panels stay active; Etat skips these names so
        // they do not fill every state print.
        uim.map_Panel = Objet(canvas, "Map_Panel");
        uim.map_Panel.AddComponent<Animator>();
        for (int k = 1; k <= 4; k++)
        {
            Objet(uim.map_Panel, "Points_Panel/Journee" + k + "_Panel");
        }
        Composant<RectTransform>(uim.map_Panel, "Points_Panel/Relais_Start_Point/logo");

        GameObject start = Objet(null, "StartGame_Panel");
        uim.startgame_Panel = start;
        // Each room is created inactive and then reused by the next call. Objet activates only the
        // last segment, so the Text is active but hidden while its room is off.
        foreach (string salle in new[] { "WaitingRoom_Panel", "JoiningRoom_Panel" })
        {
            Objet(start, salle, false);
            Composant<Text>(start, salle + "/Panel/Text");
            Objet(start, salle + "/Panel/Loading_Connect_Image", false);
        }
        // Inactive until shown; Etat prints it by name when it is visible.
        Objet(start, "WaitingRoom_Panel/Panel/Button_Start", false);

        // The character choice scene starts hidden, like its waiting area.
        GameObject choix = Objet(null, "SceneChoixPersonnage", false);
        uim.sceneChoixPersonnage = choix;
        GameObject attente = Objet(choix, "WaitingChoix", false);
        foreach (string nom in new[] { "Waiting_Text", "Waiting_Text2", "Button" })
        {
            Objet(attente, "WaitingWorldCanvas/" + nom, false);
        }
        // Five slots, 1 to 5, each with an image and a name Text under an inactive shadow and
        // Canvas.
        for (int i = 1; i <= 5; i++)
        {
            Composant<SpriteRenderer>(attente, "Personnage_Images/Personnage_Image" + i);
            Objet(attente, "Personnage_Meshs/Personnage_Mesh" + i + "/shadow", false);
            Objet(attente, "Personnage_Meshs/Personnage_Mesh" + i + "/shadow/Canvas", false);
            Composant<Text>(attente, "Personnage_Meshs/Personnage_Mesh" + i + "/shadow/Canvas/PlayerName_Text");
        }
        Composant<Text>(choix, "ChoixDroite/Name");
        Composant<Text>(choix, "ChoixGauche/Name");
        Objet(choix, "ChoixIA");
        foreach (string nom in new[] { "SelectionDroite", "SelectionGauche", "SelectionIA" })
        {
            Objet(choix, "fond/SelectionWorldCanvas/" + nom);
        }
        // The choice scene has a camera of its own, apart from Main Camera.
        Composant<Camera>(choix, "CameraSceneChoixPersonnage");
        Composant<Animator>(choix, "CanvasSceneChoixPersonnage/TransitionChoixPersonnage_Layer");
        return uim;
    }

    /// <summary>
    /// The stations of data/stations.txt along the x axis, each with six places (as many as an inn), its
    /// building (the farm with its pigs), decor, ambience and entry sound.
    /// </summary>
    static PlateauManager ConstruireRoute(GameObject ambiance)
    {
        // A single entry clip is shared by all stations.
        AudioClip entree = new AudioClip { name = "Entree_Station" };
        PlateauManager plateau = Objet(null, "PlateauManager", false).AddComponent<PlateauManager>();
        plateau.stations = new List<GameObject>();
        GameObject route = Objet(null, "Plateau");
        int relais = 0;

        // Fields of stations.txt: journey number (0 for the inns' group), station type as an enum
        // name, display name, and "1" for a double placement. An unknown type name throws in
        // Enum.Parse.
        foreach (string[] l in Lignes("stations.txt"))
        {
            StationClass.Stations type = (StationClass.Stations)Enum.Parse(typeof(StationClass.Stations), l[1]);
            // Inns are numbered in file order (Relais0, Relais1, …). Other stations read "J" +
            // journey + "_" + name without spaces; journey "2" and name "Source Chaude" give
            // "J2_SourceChaude".
            string nom = type == StationClass.Stations.Relais ? "Relais" + relais++ : "J" + l[0] + "_" + l[2].Replace(" ", "");
            // Plateau is not a root, so the Relais and JourneeN groups are found and reused across
            // lines.
            GameObject station = Objet(route, (l[0] == "0" ? "Relais" : "Journee" + l[0]) + "/" + nom);
            // Stations are spaced 10 apart on x in file order: the third line sits at x = 20.
            station.transform.position = new Vector3(plateau.stations.Count * 10, 0, 0);
            station.tag = "Station";

            StationClass s = station.AddComponent<StationClass>();
            s.nom = l[2];
            s.type = type;
            s.doubleemplacement = l[3] == "1";
            s.occupants = new List<GameObject>();

            // Six places per station, each with an Animator and a Place_Position child set 1.5
            // apart on x (1.5 to 9).
            for (int n = 1; n <= 6; n++)
            {
                Objet(station, "Emplacement/Place" + n).AddComponent<Animator>();
                Objet(station, "Emplacement/Place" + n + "/Place_Position").transform.localPosition = new Vector3(n * 1.5f, 0, 0);
            }
            // Hot springs use "bat_sourceChaude"; every other building uses the type field as
            // written, such as "bat_Ferme".
            GameObject batiment = Objet(station, type == StationClass.Stations.SourceChaude ? "Batiment/bat_sourceChaude" : "Batiment/bat_" + l[1]);
            batiment.AddComponent<Animator>();
            batiment.tag = "Station";
            // Only farms get the Cochons animator that Etat reports through popCochons.
            if (type == StationClass.Stations.Ferme)
            {
                Composant<Animator>(batiment, "Cochons");
            }
            Composant<ParticleSystem>(station, "Decors/Herbe");
            Composant<Animator>(station, "Decors/bambooset");
            Composant<MeshFilter>(station, "Decors/fx_grass");
            s.audioAmbianceStation = ambiance;
            s.audioStartEnterStation = entree;

            plateau.stations.Add(station);
        }
        return plateau;
    }

    /// <summary>The player manager with the player prefab: icons, traveller mesh, sound, agent and feedbacks.</summary>
    static PlayerManager ConstruireJoueurs()
    {
        // Inactive until Construire switches it on; the PhotonView sits beside the manager.
        GameObject objet = Objet(null, "PlayerManager", false);
        PlayerManager joueurs = objet.AddComponent<PlayerManager>();
        objet.AddComponent<PhotonView>();

        // The player prefab is an inactive root that PlayerManager gets as playerPrefab. Its
        // collection and path lists start empty.
        GameObject prefab = Objet(null, "Player", false);
        PlayerClass pc = prefab.AddComponent<PlayerClass>();
        IAScript ia = prefab.AddComponent<IAScript>();
        prefab.AddComponent<AudioSource>();
        prefab.AddComponent<ShuffleFXAmbScript>();
        pc.agent = prefab.AddComponent<NavMeshAgent>();
        pc.iaScript = ia;
        pc.collection = new List<CardClass>();
        pc.pathToWalk = new List<Vector3>();
        Composant<ParticleSystem>(prefab, "PopupGrass");
        Composant<SpriteRenderer>(prefab, "IconJoueur/Icon_Couleur1");
        Composant<SpriteRenderer>(prefab, "IconJoueur/Icon_Couleur2");
        Composant<MeshRenderer>(prefab, "Reflexion_Icon/Icon");
        Objet(prefab, "Mesh");
        // The Animator object MeshJoueur becomes the player's mesh; the empty "Mesh" beside it
        // carries nothing.
        pc.mesh = Composant<Animator>(prefab, "MeshJoueur").gameObject;

        // The feedback objects are inactive roots; the sound script gets one clip named "Arrivee".
        GameObject feedback = Objet(null, "FeedbackParticles", false);
        feedback.AddComponent<AudioSource>();
        feedback.AddComponent<RandomSoundScript>().clips = new[] { new AudioClip { name = "Arrivee" } };
        pc.feedbackParticles = feedback;
        ia.feedbackPoint = Objet(null, "FeedbackPoint", false);
        ia.feedbackCoin = Objet(null, "FeedbackCoin", false);

        joueurs.playerPrefab = prefab;
        return joueurs;
    }

    /// <summary>The game manager with its sound, loading panels, mixer, travellers and decks.</summary>
    static GameManager ConstruireGameManager(GameObject audioManager)
    {
        GameObject objet = Objet(null, "GameManager", false);
        GameManager gm = objet.AddComponent<GameManager>();
        objet.AddComponent<PhotonView>();

        gm.audioManager = audioManager;
        // This Find needs the AudioManager built earlier in Construire, with its Ambiance_Generale
        // child.
        gm.audioAmbianceGenerale = audioManager.transform.Find("Ambiance_Generale").gameObject;
        // Etat prints the mixer's snapshotActif after the sounds.
        gm.audioMixer = new AudioMixer("TravelerChoice", "General", "Station", "AllMute");
        gm.minuteTimer = 3;
        gm.loadingPanel = Objet(null, "Loading_Panel", false);
        gm.loadingBar = Objet(gm.loadingPanel, "Loading_Bar");
        gm.reconnectingToServerPanel = Objet(null, "ReconnectingToServer_Panel", false);
        gm.someoneIsDisconnected = Objet(null, "SomeoneIsDisconnected_Panel", false);
        gm.voyageursToAvoid = new List<string>();
        gm.memoryCharactersToSelect = new List<CharacterClass>();

        // One inactive MeshVoyageur serves as the prefab of every traveller.
        GameObject meshVoyageur = Objet(null, "MeshVoyageur", false);
        meshVoyageur.AddComponent<Animator>();
        // Fields of voyageurs.txt: CharacterName enum name, starting coins, power description.
        // Neutre is kept apart as voyageurneutre; every other traveller joins allvoyageurs.
        foreach (string[] l in Lignes("voyageurs.txt"))
        {
            // Since root segments are always created, each traveller gets its own "Voyageurs"
            // root; the "Cartes" roots below work the same way.
            CharacterClass c = Objet(null, "Voyageurs/Voyageur_" + l[0]).AddComponent<CharacterClass>();
            c.nom = (CharacterClass.CharacterName)Enum.Parse(typeof(CharacterClass.CharacterName), l[0]);
            c.pieces = int.Parse(l[1]);
            c.pouvoirDescription = l[2];
            c.prefab = meshVoyageur;
            // The portrait is the same Sprite object as the image.
            c.image = new Sprite { name = l[0] };
            c.portrait = c.image;
            if (c.nom == CharacterClass.CharacterName.Neutre)
            {
                gm.voyageurneutre = c;
            }
            else
            {
                gm.allvoyageurs.Add(c);
            }
        }

        // Fields of cartes.txt: category, id, name, cost, victory value, and for Echoppe cards a
        // family. An encounter's name is parsed as its Rencontres value. The object name joins
        // category and id, as in "Echoppe_3".
        foreach (string[] l in Lignes("cartes.txt"))
        {
            CardClass c = Objet(null, "Cartes/" + l[0] + "_" + l[1]).AddComponent<CardClass>();
            c.categorie = (CardClass.Categories)Enum.Parse(typeof(CardClass.Categories), l[0]);
            c.id = int.Parse(l[1]);
            c.nom = l[2];
            c.cout = int.Parse(l[3]);
            c.valeurVictoire = int.Parse(l[4]);
            if (c.categorie == CardClass.Categories.Echoppe)
            {
                c.echoppeFamille = (CardClass.Familles)Enum.Parse(typeof(CardClass.Familles), l[5]);
            }
            if (c.categorie == CardClass.Categories.Rencontre)
            {
                c.rencontreNom = (CardClass.Rencontres)Enum.Parse(typeof(CardClass.Rencontres), l[2]);
            }
            gm.allcards.Add(c);
            // Every card goes into allcards and, by category, into one of the six decks; each
            // category has its own case.
            switch (c.categorie)
            {
                case CardClass.Categories.Relais: gm.repas.Add(c); break;
                case CardClass.Categories.Echoppe: gm.souvenirs.Add(c); break;
                case CardClass.Categories.Rencontre: gm.rencontres.Add(c); break;
                case CardClass.Categories.SourceChaude: gm.sourceschaudes.Add(c); break;
                case CardClass.Categories.Panorama: gm.panorama.Add(c); break;
                case CardClass.Categories.Accomplissements: gm.accomplissements.Add(c); break;
            }
        }
        return gm;
    }

    /// <summary>
    /// Loading "mainLocal" rebuilds the whole scene through Construire, which resets the loop
    /// again; any other scene only resets the loop, so Etat then prints just its name.
    /// </summary>
    static void ChargerScene(string nom)
    {
        sceneActive = nom;
        if (nom == "mainLocal")
        {
            Construire();
        }
        else
        {
            Boucle.Reinitialiser();
        }
    }

    /// <summary>
    /// Runs frames until nobody walks and nothing waits, or the game waits for a server out of reach (at
    /// most a simulated hour).
    /// </summary>
    public static void Attendre()
    {
        // 108000 frames is one hour at 30 frames a second (3600 × 30).
        for (int i = 0; i < 108000; i++)
        {
            // Null entries in the player list are skipped.
            bool marche = PlayerManager.pmscript && PlayerManager.pmscript.players.Exists(p => p && p.GetComponent<PlayerClass>().isMoving);
            // The game is counted offline while the reconnect panel shows and PhotonNetwork is not
            // connected.
            bool horsLigne = GameManager.gm && GameManager.gm.reconnectingToServerPanel.activeSelf && !PhotonNetwork.connected;
            // i > 0 forces at least one frame per call, so an input whose effect starts on the
            // next frame is played. After that, the loop stops once nobody walks and no coroutine
            // runs, or as soon as the game is offline.
            if (i > 0 && (!marche && Boucle.coroutinesEnCours == 0 || horsLigne))
            {
                return;
            }
            Boucle.Frame();
        }
    }

    /// <summary>
    /// One line of input: "&lt;GameObject&gt; &lt;method&gt; [argument]" sent with SendMessage (an argument that
    /// names a GameObject passes it), "key Escape", "wait N" (N seconds of frames), "select &lt;Dropdown&gt;
    /// &lt;option&gt;", or the room server's "join", "leave N", "lost", "back" and "rpc &lt;GameObject&gt;
    /// &lt;method&gt; [arguments]" (a remote client's RPC).
    /// </summary>
    public static void Executer(string ligne)
    {
        // At most three parts: the third keeps the rest of the line, so "rpc Player1 Methode 3
        // true" gives "rpc", "Player1" and "Methode 3 true".
        string[] mots = ligne.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        // An empty line does nothing, and no frames run.
        if (mots.Length == 0)
        {
            return;
        }
        // A failing command prints the inner exception's message when there is one; frames still
        // run afterwards.
        try
        {
            switch (mots[0])
            {
                case "key":
                    // The word after key must be a KeyCode name, such as Escape.
                    Boucle.AppuyerTouche((KeyCode)Enum.Parse(typeof(KeyCode), mots[1]));
                    break;
                case "join":
                    PhotonServeur.Rejoindre();
                    break;
                case "leave":
                    // The text after leave is passed on as it stands.
                    PhotonServeur.Quitter(mots[1]);
                    break;
                case "lost":
                    PhotonServeur.PerdreConnexion();
                    break;
                case "back":
                    PhotonServeur.Retablir();
                    break;
                case "wait":
                    // wait N runs N × targetFrameRate frames: wait 2 at 30 frames a second gives
                    // 60, then Attendre continues.
                    Boucle.Frame(int.Parse(mots[1]) * Application.targetFrameRate);
                    break;
                case "select":
                    // The dropdown is found by object name and the option by its exact text.
                    Dropdown liste = GameObject.Find(mots[1]).GetComponent<Dropdown>();
                    liste.value = liste.options.IndexOf(mots[2]);
                    break;
                case "rpc":
                    // The line is split again in full and words from the fourth on are converted:
                    // int first, then bool, otherwise text. "rpc GameManager M 4 true x" passes 4,
                    // true and "x"; the method is the first word of the third part.
                    object[] arguments = ligne.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(3)
                        .Select(a => int.TryParse(a, out int n) ? n : bool.TryParse(a, out bool b) ? b : (object)a).ToArray();
                    PhotonServeur.RecevoirRPC(mots[1], mots[2].Split(' ')[0], arguments);
                    break;
                default:
                    // A third word that names a GameObject is passed as that object, otherwise as
                    // an int when it parses, otherwise as text: "GameManager M 3" sends 3.
                    GameObject cible = GameObject.Find(mots[0]);
                    if (!cible || mots.Length < 2)
                    {
                        // An unknown object or a missing method returns before Attendre, so no
                        // frames run.
                        Console.WriteLine("Objet introuvable ou méthode manquante: " + ligne);
                        return;
                    }
                    object argument = null;
                    if (mots.Length > 2)
                    {
                        GameObject objet = GameObject.Find(mots[2]);
                        argument = objet ? objet : int.TryParse(mots[2], out int n) ? (object)n : mots[2];
                    }
                    cible.SendMessage(mots[1], argument);
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("Erreur: " + (e.InnerException ?? e).Message);
        }
        Attendre();
    }

    /// <summary>The players (traveller, station, coins, points) and the panels that are open.</summary>
    public static string Etat()
    {
        if (sceneActive != "mainLocal")
        {
            return "Scène " + sceneActive + " chargée.\n";
        }
        string etat = "";
        // "> " marks the player who is first.
        foreach (GameObject p in PlayerManager.pmscript.players)
        {
            PlayerClass pc = p.GetComponent<PlayerClass>();
            etat += (pc.isFirst ? "> " : "  ") + p.name + " " + (pc.personnage ? pc.personnage.nom.ToString() : "?") + (pc.isIA ? " (IA)" : "")
                + " station " + pc.idStationOccupied + " " + (pc.stationActuelle ? pc.stationActuelle.name : "") + ", " + pc.piece + " pièces, " + pc.pointDeVictoire + " points\n";
        }
        GameObject courant = UIManager.uim.currentPlayer;
        // Only a human current player's turn lists stations, and only while the game is not over.
        if (courant && !courant.GetComponent<PlayerClass>().isIA && !GameManager.gm.isGameOver)
        {
            etat += GameManager.gm.isMyTurn ? "  stations (places libres):" : "  stations (places libres, joueur distant):";
            // Sorted by id so the listing follows the road; it starts after the player's station
            // and stops at the next inn, which is included.
            List<GameObject> route = PlateauManager.pm.stations.OrderBy(st => st.GetComponent<StationClass>().id).ToList();
            foreach (GameObject st in route.Where(st => st.GetComponent<StationClass>().id > courant.GetComponent<PlayerClass>().idStationOccupied))
            {
                StationClass s = st.GetComponent<StationClass>();
                etat += " " + s.id + ":" + st.name + "(" + (s.emplacements - s.occupants.Count) + ")";
                if (s.type == StationClass.Stations.Relais)
                {
                    break;
                }
            }
            etat += "\n";
        }
        // Ce que la scène fait entendre (les sons joués, l'entrée en station) et voir (le décor animé).
        List<string> sons = GameManager.gm.audioManager.GetComponentsInChildren<AudioSource>().Where(a => a.isPlaying).Select(a => a.name).ToList();
        // The entry sound's last one-shot is read and then cleared, so each entry is reported
        // once.
        AudioSource entree = GameManager.gm.audioManager.transform.Find("Sfx/Start_Station").GetComponent<AudioSource>();
        if (entree.lastOneShot)
        {
            sons.Add(entree.lastOneShot.name);
            entree.lastOneShot = null;
        }
        etat += "  sons: " + string.Join(" ", sons) + " (" + GameManager.gm.audioMixer.snapshotActif + ")\n";
        // Only popped stations are listed, with their animators that have isPopping or popCochons
        // set.
        foreach (GameObject st in PlateauManager.pm.stations.Where(st => st.GetComponent<StationClass>().isPopped))
        {
            IEnumerable<Animator> animes = st.GetComponentsInChildren<Animator>().Where(a => a.GetBool("isPopping") || a.GetBool("popCochons"));
            etat += "  " + st.name + " animée: " + string.Join(" ", animes.Select(a => a.name)) + "\n";
        }
        // Any active object in these trees whose name ends in _Panel, starts with Choix or is
        // Button_Start is printed, except the map objects. Its text comes from a Text, Panel/Text
        // or Name child, with line breaks shown as " | ".
        foreach (GameObject panneau in new[] { UIManager.uim.startgame_Panel, UIManager.uim.sceneChoixPersonnage, UIManager.uim.canvas_UI, UIManager.uim.masterClientQuit_Panel, GameManager.gm.loadingPanel, GameManager.gm.reconnectingToServerPanel })
        {
            foreach (Transform t in panneau.GetComponentsInChildren<Transform>())
            {
                Text texte = t.GetComponent<Text>();
                if (t.gameObject.activeInHierarchy && (t.name.EndsWith("_Panel") || t.name.StartsWith("Choix") || t.name == "Button_Start") && t.name != "Map_Panel" && t.name != "Points_Panel" && !t.name.StartsWith("Journee"))
                {
                    Transform contenu = t.Find("Text") ?? t.Find("Panel/Text") ?? t.Find("Name");
                    etat += "[" + t.name + "] " + (contenu ? contenu.GetComponent<Text>().text.Replace("\n", " | ") : "") + "\n";
                }
            }
        }
        return etat;
    }
}
