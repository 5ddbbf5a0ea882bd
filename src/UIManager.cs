/*
 * Drives the game's panels and turns each button validation into game actions, through the
 * GameManager and PlayerManager singletons. currentPlayer is the shared gate: PanneauOuvert lets a
 * validation act only for that player, and only while its panel is open unless the player is an
 * AI. The shop and encounter cards on show live in GameManager.gm.selectedCards; ticked souvenirs
 * collect in saveEchoppeToggle until ValiderEchoppe runs. ValiderRepas fills choixPouvoir, which
 * AfficherPouvoir numbers and ValiderPouvoir then consumes by index. Medallions are made in
 * SetMedaillonMap before MoveMedaillonOnMap or LeaveMedaillonOnMap can move them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The panels of the game: the choice of travellers, the players' HUD and medallions on the map, the
/// station panels and the validations a human makes on them.
/// </summary>
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts reach this manager through UIManager.uim; with several
    /// instances the last one to wake is kept.
    /// </summary>
    public static UIManager uim;

    public GameObject canvas_UI;
    public GameObject characterPouvoir_Panel;
    public GameObject guideFirstInn_Panel;
    public GameObject kick_Panel;
    public GameObject map_Panel;
    public GameObject masterClientQuit_Panel;
    public GameObject menu_Panel;
    public GameObject playerwaitingroom_Panel;
    public GameObject quitApplicationPanel;
    public GameObject sceneChoixPersonnage;
    public GameObject startgame_Panel;

    /// <summary>
    /// The player whose turn it is; while it is null every validation and FinDuTour return without
    /// acting.
    /// </summary>
    public GameObject currentPlayer;
    /// <summary>
    /// The player who picks a traveller next in a local game, chosen by ChoisirVoyageur as the
    /// first player still without one.
    /// </summary>
    public GameObject currentPlayerVoyageurSelection;

    /// <summary>
    /// The pool of travellers: ChoisirVoyageur offers its first two entries and drops them after a
    /// local choice, so with six entries three humans each see a new pair; it needs at least two
    /// entries while a chooser remains.
    /// </summary>
    public List<CharacterClass> saveCharacter = new List<CharacterClass>();
    /// <summary>
    /// Kept in tick order, which matters because Achats buys in that order and skips what the purse
    /// no longer pays.
    /// </summary>
    public List<CardClass> saveEchoppeToggle = new List<CardClass>();

    // Les deux voyageurs proposés dans la scène de choix.
    private string[] voyageursProposes = new string[0];
    // Le choix du panneau de pouvoir: les panoramas de Hiroshige ou le repas offert à Satsuki.
    private List<CardClass> choixPouvoir = new List<CardClass>();
    /// <summary>
    /// Keyed by player object; an entry whose Image was destroyed tests false in Unity and is
    /// rebuilt by SetMedaillonMap.
    /// </summary>
    private Dictionary<GameObject, Image> medaillons = new Dictionary<GameObject, Image>();

    /// <summary>
    /// Child names under canvas_UI; FindChild returns null for a missing name, so the .gameObject
    /// call after it would throw.
    /// </summary>
    private static readonly string[] panneauxAction = { "Relais_Panel", "Echoppe_Panel", "Temple_Panel", "Rencontre_Panel", "Panorama_Panel" };

    void Awake()
    {
        uim = this;
    }

    #region Panneaux

    public void MaskActionPanel()
    {
        // Hides only these five; the power panel is closed separately by CloseActionPanel.
        foreach (string panneau in panneauxAction)
        {
            canvas_UI.transform.FindChild(panneau).gameObject.SetActive(false);
        }
    }

    public void CloseActionPanel()
    {
        // Ticks and power options are cleared too, so a choice left over from a closed panel
        // cannot be validated later.
        MaskActionPanel();
        characterPouvoir_Panel.SetActive(false);
        saveEchoppeToggle.Clear();
        choixPouvoir.Clear();
    }

    public void CloseClassementPanel()
    {
        canvas_UI.transform.FindChild("Classement_Panel").gameObject.SetActive(false);
    }

    public void CloseStartGamePanel()
    {
        startgame_Panel.SetActive(false);
    }

    public void CreateCoinNotification(PlayerClass p, int coins)
    {
        // Overwrites the previous notification, e.g. a player named Joueur1 gaining 3 shows
        // "Joueur1 +3".
        canvas_UI.transform.FindChild("Notification_Text").GetComponent<Text>().text = p.name + " +" + coins;
    }

    public CharacterClass FindVoyageurWithName(string nom)
    {
        // Compares the enum name as a string; List.Find gives null when no traveller matches.
        return GameManager.gm.allvoyageurs.Find(c => c.nom.ToString() == nom);
    }

    public void SetVoyageurPanel_Online(string voyageur1, string voyageur2)
    {
        // Kept so ChoisirVoyageur can reject a name that was not one of the two shown.
        voyageursProposes = new[] { voyageur1, voyageur2 };
        sceneChoixPersonnage.transform.FindChild("ChoixGauche").gameObject.SetActive(true);
        sceneChoixPersonnage.transform.FindChild("ChoixDroite").gameObject.SetActive(true);
        sceneChoixPersonnage.transform.FindChild("ChoixGauche/Name").GetComponent<Text>().text = voyageur1;
        sceneChoixPersonnage.transform.FindChild("ChoixDroite/Name").GetComponent<Text>().text = voyageur2;
    }

    /// <summary>The meals on offer at the inn, shown on its panel.</summary>
    public void SetRelaisMenu(List<CardClass> cards)
    {
        // One line per meal as "name (cost)"; it reads savedRepas, the list ValiderRepas indexes,
        // so line i of the text matches meal i.
        string menu = "";
        foreach (CardClass repas in GameManager.gm.savedRepas)
        {
            menu += repas.nom + " (" + repas.cout + ")\n";
        }
        canvas_UI.transform.FindChild("Relais_Panel/Text").GetComponent<Text>().text = menu;
    }

    #endregion

    #region Joueurs

    public void SetMeshCharacter(GameObject player)
    {
        PlayerClass pc = player.GetComponent<PlayerClass>();
        // With no traveller or no prefab yet the current mesh stays as it is.
        if (pc.personnage == null || pc.personnage.prefab == null)
        {
            return;
        }
        // Only a mesh still parented to this player is destroyed, so a mesh moved elsewhere
        // survives.
        if (pc.mesh && pc.mesh.transform.parent == player.transform)
        {
            Destroy(pc.mesh);
        }
        pc.mesh = Instantiate(pc.personnage.prefab);
        pc.mesh.name = "MeshJoueur";
        // False keeps the prefab's local position, rotation and scale, now relative to the player.
        pc.mesh.transform.SetParent(player.transform, false);
        pc.mesh.SetActive(true);
    }

    public void SetPortraitJoueur()
    {
        foreach (GameObject player in PlayerManager.pmscript.players)
        {
            Transform infos = canvas_UI.transform.FindChild(player.name + "_Infos");
            // Players with no HUD object in the canvas are skipped.
            if (infos)
            {
                // Expects every player to have a traveller already, since its portrait is read
                // without a null check.
                infos.FindChild("Medaillon").GetComponent<Image>().sprite = player.GetComponent<PlayerClass>().personnage.portrait;
            }
        }
    }

    public void RefreshPlayersInfos()
    {
        foreach (GameObject player in PlayerManager.pmscript.players)
        {
            PlayerClass pc = player.GetComponent<PlayerClass>();
            Transform infos = canvas_UI.transform.FindChild(player.name + "_Infos");
            if (infos)
            {
                // E.g. 5 coins and 12 victory points show "5 pièces, 12 points".
                infos.FindChild("Infos_Text").GetComponent<Text>().text = pc.piece + " pièces, " + pc.pointDeVictoire + " points";
            }
        }
        // Rescaling after every refresh keeps the current player's HUD enlarged.
        SetSizeMedaillonPlayer();
    }

    /// <summary>The HUD of the player to move is shown larger.</summary>
    public void SetSizeMedaillonPlayer()
    {
        foreach (GameObject player in PlayerManager.pmscript.players)
        {
            Transform infos = canvas_UI.transform.FindChild(player.name + "_Infos");
            if (infos)
            {
                // Only x and y grow by 1.2; z stays 1, so a flat UI element just looks bigger.
                infos.localScale = player == currentPlayer ? new Vector3(1.2f, 1.2f, 1) : Vector3.one;
            }
        }
    }

    /// <summary>Each traveller's medallion on the map, where the traveller stands.</summary>
    public void SetMedaillonMap()
    {
        foreach (GameObject player in PlayerManager.pmscript.players)
        {
            // Built when missing or when its Image was destroyed.
            if (!medaillons.ContainsKey(player) || !medaillons[player])
            {
                // The new object has no parent until MoveMedaillonOnMap gives it one.
                medaillons[player] = new GameObject(player.name + "_Medaillon").AddComponent<Image>();
            }
            medaillons[player].sprite = player.GetComponent<PlayerClass>().personnage.portrait;
            medaillons[player].color = player.GetComponent<PlayerClass>().couleur;
            // Places the medallion on the player's current station for the journey PlayerManager
            // holds.
            MoveMedaillonOnMap(player.GetComponent<PlayerClass>().stationActuelle.GetComponent<StationClass>(), PlayerManager.pmscript.idJourney, player);
        }
    }

    public void MoveMedaillonOnMap(StationClass s, int journey, GameObject player)
    {
        Transform points = map_Panel.transform.FindChild("Points_Panel");
        // Any inn uses the single start point; other stations build a path, e.g. journey 2 and
        // station 7 give "Journee2_Panel/Station_7_Point".
        Transform point = s.type == StationClass.Stations.Relais ? points.FindChild("Relais_Start_Point") : points.FindChild("Journee" + journey + "_Panel/Station_" + s.id + "_Point");
        if (medaillons.ContainsKey(player) && medaillons[player])
        {
            // When that point is missing, the medallion is parked on the Points_Panel root
            // instead.
            medaillons[player].transform.SetParent(point ? point : points);
        }
    }

    public void LeaveMedaillonOnMap(StationClass s, int journey, GameObject player)
    {
        if (medaillons.ContainsKey(player) && medaillons[player])
        {
            // The medallion goes back to the Points_Panel root, off any station point.
            medaillons[player].transform.SetParent(map_Panel.transform.FindChild("Points_Panel"));
        }
    }

    #endregion

    #region Pouvoirs

    /// <summary>
    /// Appends the numbered options to complement, e.g. two panoramas give " 0) Panorama Mer 1)
    /// Panorama Montagne"; the numbers are the indices ValiderPouvoir takes.
    /// </summary>
    private void AfficherPouvoir(CharacterClass.CharacterName nom, string complement)
    {
        for (int i = 0; i < choixPouvoir.Count; i++)
        {
            complement += " " + i + ") " + choixPouvoir[i].nom;
        }
        characterPouvoir_Panel.SetActive(true);
        // FindVoyageurWithName must find this traveller, or reading its description throws.
        characterPouvoir_Panel.transform.FindChild("Text").GetComponent<Text>().text = nom + ": " + FindVoyageurWithName(nom.ToString()).pouvoirDescription + complement;
    }

    public void SetHiroshigePanel() { AfficherPouvoir(CharacterClass.CharacterName.Hiroshige, ""); }
    /// <summary>
    /// Chuubei's text gets the card's name when a card is given, and nothing more otherwise.
    /// </summary>
    public void SetChuubeiPanel(CardClass c) { AfficherPouvoir(CharacterClass.CharacterName.Chuubei, c ? " " + c.nom : ""); }
    public void SetKinkoPanel() { AfficherPouvoir(CharacterClass.CharacterName.Kinko, ""); }
    public void SetSatsukiPanel() { AfficherPouvoir(CharacterClass.CharacterName.Satsuki, ""); }
    public void SetMitsukuniPanel() { AfficherPouvoir(CharacterClass.CharacterName.Mitsukuni, ""); }
    public void SetSasayakkoPanel() { AfficherPouvoir(CharacterClass.CharacterName.Sasayakko, ""); }
    public void SetHirotadaPanel() { AfficherPouvoir(CharacterClass.CharacterName.Hirotada, ""); }
    public void SetUmegaePanel() { AfficherPouvoir(CharacterClass.CharacterName.Umegae, ""); }
    public void SetZenEmonPanel() { AfficherPouvoir(CharacterClass.CharacterName.ZenEmon, ""); }

    /// <summary>Two encounters are drawn; the player keeps one of them with ValiderRencontre.</summary>
    public void SetYoshiyasuPanel()
    {
        // Emptied first, so the two cards drawn next are the only encounters on offer.
        GameManager.gm.ResetSelectedCards();
        GameManager.gm.PiocherUneCarteAuDessus(GameManager.gm.rencontres);
        GameManager.gm.PiocherUneCarteAuDessus(GameManager.gm.rencontres);
        AfficherPouvoir(CharacterClass.CharacterName.Yoshiyasu, "");
        // The transition gets its own list, so it keeps the two cards whatever later happens to
        // selectedCards.
        StartCoroutine(CameraNewControlsScript.ccs.LaunchRencontreTransition(new List<CardClass>(GameManager.gm.selectedCards)));
    }

    #endregion

    #region Validations

    /// <summary>
    /// The traveller chosen in the choice scene. Locally each human chooses in turn (with no name, the
    /// choice of the next human only opens), then the game view opens; online the choice goes to every
    /// client.
    /// </summary>
    public void ChoisirVoyageur(string nom)
    {
        // A null name skips this check: it only opens the next human's choice.
        if (nom != null && System.Array.IndexOf(voyageursProposes, nom) < 0)
        {
            Debug.Log("Le voyageur " + nom + " n'est pas proposé.");
            return;
        }

        if (GameManager.gm.onlineGame)
        {
            // Online, every client gets the choice by RPC and this one moves straight to the game
            // view; the local steps below are skipped.
            GameManager.gm.photonView.RPC("ChoseCharacter", PhotonTargets.All, GameManager.gm.yourPlayerIdOnNetwork, nom);
            GameManager.gm.StartCoroutine(GameManager.gm.ShowGameViewWithDelay());
            return;
        }

        if (nom != null)
        {
            // The traveller is given its mesh and its starting coins, then the pair it was offered
            // leaves the pool.
            PlayerClass pc = currentPlayerVoyageurSelection.GetComponent<PlayerClass>();
            pc.personnage = FindVoyageurWithName(nom);
            SetMeshCharacter(pc.gameObject);
            PlayerManager.pmscript.AddCoins(pc, pc.personnage.pieces);
            saveCharacter.RemoveRange(0, 2);
        }

        // Find gives null once every player has a traveller, which ends the choice scene.
        currentPlayerVoyageurSelection = PlayerManager.pmscript.players.Find(p => p.GetComponent<PlayerClass>().personnage == null);
        if (currentPlayerVoyageurSelection)
        {
            sceneChoixPersonnage.SetActive(true);
            // Offers the next two entries of the pool, which the RemoveRange above has moved to
            // the front.
            SetVoyageurPanel_Online(saveCharacter[0].nom.ToString(), saveCharacter[1].nom.ToString());
        }
        else
        {
            // Cleared so no name from the last pair can still be chosen.
            voyageursProposes = new string[0];
            GameManager.gm.StartCoroutine(GameManager.gm.ShowGameViewWithDelay());
        }
    }

    /// <summary>A validation acts while its panel is open, as its button would; an AI validates without panels.</summary>
    private bool PanneauOuvert(GameObject panneau)
    {
        // An AI validates straight away; a human's validation needs its panel open.
        return currentPlayer && (currentPlayer.GetComponent<PlayerClass>().isIA || panneau.activeSelf);
    }

    /// <summary>Ticks or unticks the shop's card i.</summary>
    public void SelectionnerSouvenir(int i)
    {
        // Ignored when the shop is closed, the index is outside the cards shown, or the slot holds
        // no card.
        if (!PanneauOuvert(canvas_UI.transform.FindChild("Echoppe_Panel").gameObject) || i < 0 || i >= GameManager.gm.selectedCards.Count || !GameManager.gm.selectedCards[i])
        {
            return;
        }
        CardClass c = GameManager.gm.selectedCards[i];
        // Remove returns true when the card was ticked, which unticks it; otherwise it is ticked
        // at the end of the list.
        if (!saveEchoppeToggle.Remove(c))
        {
            saveEchoppeToggle.Add(c);
        }
    }

    /// <summary>
    /// Each ticked souvenir the purse still pays is bought, in the order ticked: ZenEmon pays 1 coin for
    /// the dearest; Sasayakko gets the cheapest free when she gets two or more. The others go back under
    /// the pile.
    /// </summary>
    public void ValiderEchoppe()
    {
        if (!PanneauOuvert(canvas_UI.transform.FindChild("Echoppe_Panel").gameObject))
        {
            return;
        }
        PlayerClass p = currentPlayer.GetComponent<PlayerClass>();

        // FindAll with the card itself as the test drops null or destroyed entries.
        List<CardClass> cochees = saveEchoppeToggle.FindAll(c => c);
        CardClass offerte = null;
        CardClass remise = null;
        // Strict comparisons keep the first ticked card on ties: ticked costs 3, 1, 1 make the
        // first 1 the cheapest and the 3 the dearest.
        foreach (CardClass c in cochees)
        {
            if (!offerte || c.cout < offerte.cout)
            {
                offerte = c;
            }
            if (!remise || c.cout > remise.cout)
            {
                remise = c;
            }
        }
        // Each traveller keeps only its own advantage: the cheapest card for Sasayakko, the
        // dearest for ZenEmon.
        if (p.personnage.nom != CharacterClass.CharacterName.Sasayakko)
        {
            offerte = null;
        }
        if (p.personnage.nom != CharacterClass.CharacterName.ZenEmon)
        {
            remise = null;
        }

        List<CardClass> achats = Achats(p, cochees, offerte, remise);
        // Sasayakko's gift needs two purchases; e.g. purse 2 and ticked costs 3 then 1 buy only
        // the free 1, so the pass runs again at full price and that 1 is paid.
        if (offerte && achats.Count < 2)
        {
            offerte = null;
            achats = Achats(p, cochees, null, remise);
        }
        if (offerte)
        {
            p.personnage.Pouvoir_Sasayakko(p, achats);
        }

        // The offered card is neither paid nor added here; ZenEmon's dearest costs 1 and every
        // other card its full price.
        foreach (CardClass c in achats)
        {
            if (c != offerte)
            {
                PlayerManager.pmscript.AddCoins(p, c == remise ? -1 : -c.cout);
                PlayerManager.pmscript.AddCardToCollection(p, c);
            }
        }

        // Every card on show that did not end in the player's collection goes back under the
        // souvenir pile.
        foreach (CardClass c in GameManager.gm.selectedCards)
        {
            if (c && !p.collection.Contains(c))
            {
                GameManager.gm.RemettreCarteEnDessousDeLaPioche(c, GameManager.gm.souvenirs);
            }
        }
        // Emptied only after the loop above, which still needs the cards on show.
        GameManager.gm.ResetSelectedCards();
        saveEchoppeToggle.Clear();
        canvas_UI.transform.FindChild("Echoppe_Panel").gameObject.SetActive(false);
    }

    /// <summary>The ticked souvenirs that the purse pays in turn: the one offered is free, the one discounted costs 1.</summary>
    private List<CardClass> Achats(PlayerClass p, List<CardClass> cochees, CardClass offerte, CardClass remise)
    {
        List<CardClass> achats = new List<CardClass>();
        // A local copy: the player's coins change only later, through AddCoins.
        int bourse = p.piece;
        foreach (CardClass c in cochees)
        {
            // E.g. purse 4 and ticked costs 2, 3, 1: the 2 is bought (2 left), the 3 skipped, the
            // 1 bought (1 left); a skipped card does not stop later ones.
            int prix = c == offerte ? 0 : c == remise ? 1 : c.cout;
            if (prix <= bourse)
            {
                achats.Add(c);
                bourse -= prix;
            }
        }
        return achats;
    }

    /// <summary>What a meal costs the player: Kinko pays one coin less.</summary>
    public int PrixDuRepas(PlayerClass p, CardClass repas)
    {
        // E.g. a meal costing 3 costs Kinko 2.
        return p.personnage.nom == CharacterClass.CharacterName.Kinko ? repas.cout - 1 : repas.cout;
    }

    /// <summary>
    /// Buys meal i of the inn's menu if the player can pay it and has not eaten it yet; -1 buys none.
    /// Then the traveller's inn power: Hiroshige chooses a panorama, Satsuki is offered the top meal of
    /// the deck when she bought none.
    /// </summary>
    public void ValiderRepas(int i)
    {
        if (!PanneauOuvert(canvas_UI.transform.FindChild("Relais_Panel").gameObject))
        {
            return;
        }
        PlayerClass p = currentPlayer.GetComponent<PlayerClass>();

        // A negative index buys nothing but still closes the panel and runs the power.
        if (i >= 0)
        {
            // An index past the menu drops the whole validation and leaves the panel open.
            if (i >= GameManager.gm.savedRepas.Count)
            {
                return;
            }
            CardClass repas = GameManager.gm.savedRepas[i];
            // Refused when the price is over the purse or a meal of the same name is already in
            // the collection.
            if (PrixDuRepas(p, repas) > p.piece || p.collection.Exists(c => c.nom == repas.nom))
            {
                Debug.Log(p.name + " ne peut pas prendre ce repas.");
                return;
            }
            PlayerManager.pmscript.AddCoins(p, -PrixDuRepas(p, repas));
            PlayerManager.pmscript.AddCardToCollection(p, repas);
            // Removed from the menu, so the meals after it move down one index.
            GameManager.gm.savedRepas.Remove(repas);
        }

        // Closed before the power runs, so the power panel it may open is not under the inn panel.
        canvas_UI.transform.FindChild("Relais_Panel").gameObject.SetActive(false);

        CharacterClass.CharacterName nom = p.personnage.nom;
        choixPouvoir.Clear();
        if (nom == CharacterClass.CharacterName.Hiroshige)
        {
            // Panoramas still under their caps: Mer below 5, Montagne below 4, and any other name
            // below 3.
            choixPouvoir = GameManager.gm.panorama.FindAll(c => c.nom == "Panorama Mer" ? p.niveauPanoramaMer < 5 : c.nom == "Panorama Montagne" ? p.niveauPanoramaMontagne < 4 : p.niveauPanoramaRiziere < 3);
        }
        CardClass offert = GameManager.gm.repas.Count > 0 ? GameManager.gm.repas[0] : null;
        // Satsuki is offered the deck's top meal only when she bought none here and has no meal of
        // that name.
        if (nom == CharacterClass.CharacterName.Satsuki && i < 0 && offert && !p.collection.Exists(c => c.nom == offert.nom))
        {
            choixPouvoir.Add(offert);
        }
        if (nom == CharacterClass.CharacterName.Hiroshige || nom == CharacterClass.CharacterName.Chuubei || nom == CharacterClass.CharacterName.Kinko || nom == CharacterClass.CharacterName.Satsuki)
        {
            // These four travellers' inn powers run with choixPouvoir already filled above.
            p.personnage.PouvoirCallMethod(p);
        }
    }

    /// <summary>The offering, 1 to 3 coins and no more than the purse; Hirotada adds one coin of his own.</summary>
    public void ValiderTemple(int coins)
    {
        if (!PanneauOuvert(canvas_UI.transform.FindChild("Temple_Panel").gameObject))
        {
            return;
        }
        PlayerClass p = currentPlayer.GetComponent<PlayerClass>();
        // E.g. with 2 coins, an offering of 3 is refused although it is within 1 to 3.
        if (coins < 1 || coins > 3 || coins > p.piece)
        {
            Debug.Log(p.name + " ne peut pas offrir " + coins + " pièces.");
            return;
        }

        // Set on the player before the station's action runs.
        p.currentOffrandeTemple = coins;
        p.stationActuelle.GetComponent<StationClass>().ExecuterActionStation(currentPlayer);
        if (p.personnage.nom == CharacterClass.CharacterName.Hirotada)
        {
            p.personnage.PouvoirCallMethod(p);
        }
        canvas_UI.transform.FindChild("Temple_Panel").gameObject.SetActive(false);
    }

    /// <summary>Applies encounter i of the panel; Yoshiyasu's other encounter goes back under the pile.</summary>
    public void ValiderRencontre(int i)
    {
        List<CardClass> cartes = GameManager.gm.selectedCards;
        // Ignored when the panel is closed, the index is outside the drawn cards, or the slot
        // holds no card.
        if (!PanneauOuvert(canvas_UI.transform.FindChild("Rencontre_Panel").gameObject) || i < 0 || i >= cartes.Count || !cartes[i])
        {
            return;
        }

        PlayerClass p = currentPlayer.GetComponent<PlayerClass>();
        CardClass c = cartes[i];
        // Applied here first; other clients get it by ids and the encounter's name as a string,
        // which the network can carry.
        c.EffetRencontre(p, c.rencontreNom);
        if (GameManager.gm.onlineGame)
        {
            PlayerManager.pmscript.photonView.RPC("EffetRencontre_Online", PhotonTargets.Others, p.id, c.id, c.rencontreNom.ToString());
        }

        // Each drawn card but the chosen one goes back under the encounter pile, so for Yoshiyasu
        // it is the other of the two.
        foreach (CardClass autre in cartes)
        {
            if (autre && autre != c)
            {
                GameManager.gm.RemettreCarteEnDessousDeLaPioche(autre, GameManager.gm.rencontres);
            }
        }
        // Emptied after the loop, which still needs the drawn cards.
        GameManager.gm.ResetSelectedCards();

        if (p.personnage.nom == CharacterClass.CharacterName.Umegae)
        {
            p.personnage.PouvoirCallMethod(p);
        }
        canvas_UI.transform.FindChild("Rencontre_Panel").gameObject.SetActive(false);
    }

    /// <summary>
    /// Takes option i of the power panel: Hiroshige the next part of that panorama, Satsuki the meal
    /// offered, free.
    /// </summary>
    public void ValiderPouvoir(int i)
    {
        // Ignored while the power panel is closed or when i is outside the options AfficherPouvoir
        // numbered.
        if (!PanneauOuvert(characterPouvoir_Panel) || i < 0 || i >= choixPouvoir.Count)
        {
            return;
        }

        PlayerClass p = currentPlayer.GetComponent<PlayerClass>();
        CardClass c = choixPouvoir[i];
        if (c.categorie == CardClass.Categories.Panorama)
        {
            // Every client gets the part of the name after "Panorama ", e.g. "Panorama Mer" sends
            // "Mer".
            GameManager.gm.photonView.RPC("AddPanorama", PhotonTargets.All, p.id, c.nom.Substring("Panorama ".Length));
            GameManager.gm.PiocherUnPanorama(p, c.nom);
        }
        else
        {
            // A meal option leaves the deck and joins the collection without any coins.
            GameManager.gm.repas.Remove(c);
            PlayerManager.pmscript.AddCardToCollection(p, c);
        }
        choixPouvoir.Clear();
        characterPouvoir_Panel.SetActive(false);
    }

    /// <summary>
    /// Ends a human's turn once the game view is open: the cards shown and not taken go back under
    /// their pile, the board's ambience plays again, and the master client hands the turn on.
    /// </summary>
    public void FinDuTour()
    {
        // Nothing happens without a current player, while the traveller choice is open, or outside
        // this client's turn.
        if (!currentPlayer || sceneChoixPersonnage.activeSelf || !GameManager.gm.isMyTurn)
        {
            return;
        }
        // The shop is checked first, so its cards go back under the souvenirs and an encounter's
        // under the encounters.
        bool echoppe = canvas_UI.transform.FindChild("Echoppe_Panel").gameObject.activeSelf;
        if (echoppe || canvas_UI.transform.FindChild("Rencontre_Panel").gameObject.activeSelf)
        {
            foreach (CardClass c in GameManager.gm.selectedCards)
            {
                GameManager.gm.RemettreCarteEnDessousDeLaPioche(c, echoppe ? GameManager.gm.souvenirs : GameManager.gm.rencontres);
            }
            GameManager.gm.ResetSelectedCards();
        }
        // The turn timer stops before the panels close.
        TimerScript.tm.startTurnTimer = false;
        CloseActionPanel();
        GameManager.gm.MuteAudioStationAmbiance();
        GameManager.gm.StartAmbianceGeneraleSound();
        // Sent to the master client, which hands the turn on; in a solo game this client is its
        // own master.
        GameManager.gm.photonView.RPC("SendFinDeTourToPlayers", PhotonTargets.MasterClient);
    }

    #endregion
}
