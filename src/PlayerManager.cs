/*
 * Keeps the roster of travellers and runs their turns, either locally or across Photon clients.
 * Setup builds travellers at the start inn, deals them orders and colours, and seats them by
 * order. Scoring recounts collections and adds temple and accomplishment points at the end. On
 * each turn IndicateWhoIsFirst marks the mover, and ChoisirStation checks the requested station
 * and broadcasts ChoisirStation_Online, which moves the traveller on every client. The private
 * tourJoue and journeeOuverte let each turn accept one move and each journey open once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Creates the players, keeps their coins, points, order and turns, and receives the players' RPCs.
/// </summary>
public class PlayerManager : Photon.MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts reach the manager without a lookup; a later instance replaces
    /// an earlier one.
    /// </summary>
    public static PlayerManager pmscript;

    public GameObject playerPrefab;
    /// <summary>
    /// Order matters: PlayerOrder deals orders in list order, and Premier replaces its pick only on
    /// a strict win, so earlier entries keep ties. InitialiserJoueur does not append here; callers
    /// do.
    /// </summary>
    public List<GameObject> players = new List<GameObject>();

    /// <summary>
    /// Counts players without the neutral traveller, which gets id and order howManyPlayers + 1.
    /// </summary>
    public int howManyPlayers;
    public int howManyIAPlayers;
    /// <summary>
    /// The current journey; IndicateWhoIsFirst opens it once, remembering it in journeeOuverte.
    /// </summary>
    public int idJourney;

    /// <summary>
    /// Both must be set before players are created or placed; the game ends when endRelais is full
    /// at a journey opening.
    /// </summary>
    public GameObject startRelais;
    public GameObject endRelais;

    /// <summary>
    /// True once the start inn holds exactly as many travellers as it has seats; IndicateWhoIsFirst
    /// reads it before opening a journey.
    /// </summary>
    public bool allPlayersRelais;
    public bool anyNeutrePlayer;
    public bool anyPlayerIsWalking;
    public bool skipAnimAI;

    // La journée dont les stations sont ouvertes, et si le joueur courant a déjà choisi sa station.
    private int journeeOuverte;
    /// <summary>
    /// Set on every client by ChoisirStation_Online; while it is true, ChoisirStation refuses
    /// moves, and IndicateWhoIsFirst clears it unless the same mover is marked again mid-walk.
    /// </summary>
    private bool tourJoue;

    /// <summary>
    /// Five colours; RandomColorPlayer wraps by index modulo five, so a sixth traveller would
    /// repeat a colour.
    /// </summary>
    private static readonly Color[] couleurs = { new Color(0.8f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 0.8f), new Color(0.2f, 0.7f, 0.3f), new Color(0.9f, 0.8f, 0.2f), new Color(0.6f, 0.3f, 0.7f) };

    void Awake()
    {
        pmscript = this;
    }

    #region Joueurs

    /// <summary>
    /// Creates one traveller at the start inn. Index i gives a 1-based id and the name Player{i+1},
    /// which the HUD uses as its key; the object is not added to players.
    /// </summary>
    public GameObject InitialiserJoueur(int i)
    {
        GameObject player = Instantiate(playerPrefab);
        player.name = "Player" + (i + 1);

        PlayerClass pc = player.GetComponent<PlayerClass>();
        pc.id = i + 1;
        pc.stationActuelle = startRelais;
        pc.idStationOccupied = startRelais.GetComponent<StationClass>().id;

        player.SetActive(true);
        return player;
    }

    /// <summary>
    /// Local game, seen by player 1: the players at the start inn, a random traveller for each AI, and
    /// two travellers for each human to choose from in the choice scene.
    /// </summary>
    public void GeneratePlayers(int humans, int ai)
    {
        // SendMessage calls the GameManager methods by name; a local game always takes network id
        // 1.
        GameManager.gm.SendMessage("SetPlayerIdOnNetWork", 1);
        GameManager.gm.SendMessage("StartGameOffline");

        // players must already hold howManyPlayers entries: the first humans of them stay human,
        // and the rest become AI with a random character.
        for (int i = 0; i < howManyPlayers; i++)
        {
            PlayerClass pc = players[i].GetComponent<PlayerClass>();
            pc.isIA = i >= humans;

            if (pc.isIA)
            {
                pc.personnage = RandomCharacter();
                // Removed so no later draw gives the same character twice; RandomCharacter needs
                // at least one left.
                GameManager.gm.voyageurs.Remove(pc.personnage);
                UIManager.uim.SetMeshCharacter(players[i]);
                // An AI starts with the coins its character brings.
                AddCoins(pc, pc.personnage.pieces);
            }
        }

        // Orders come first because PlacePlayersOnStart seats each traveller by its order.
        PlayerOrder();
        RandomColorPlayer();
        PlacePlayersOnStart();
        GameManager.gm.SendMessage("AfficherLesInfosDesJoueurs");

        UIManager.uim.saveCharacter.Clear();
        // Each human gets two candidates, also removed from the pool, so three humans use six
        // characters.
        for (int i = 0; i < humans; i++)
        {
            for (int k = 0; k < 2; k++)
            {
                CharacterClass c = RandomCharacter();
                GameManager.gm.voyageurs.Remove(c);
                UIManager.uim.saveCharacter.Add(c);
            }
        }

        // With no humans there is nothing to choose, so the game view opens directly.
        if (humans > 0)
        {
            UIManager.uim.ChoisirVoyageur(null);
        }
        else
        {
            GameManager.gm.StartCoroutine(GameManager.gm.ShowGameViewWithDelay());
        }
    }

    public void GeneratePlayersTutorial(int humans, int ai)
    {
        GeneratePlayers(humans, ai);
    }

    /// <summary>
    /// Skips entries already destroyed; the HUD sweep comes after Clear, so every player's info
    /// panel goes.
    /// </summary>
    public void DeletePlayers()
    {
        foreach (GameObject player in players)
        {
            if (player)
            {
                player.GetComponent<PlayerClass>().DestroyPlayer();
            }
        }
        players.Clear();
        anyNeutrePlayer = false;
        allPlayersRelais = false;
        journeeOuverte = 0;
        SupprimerInfosPlayer();
    }

    /// <summary>The neutral traveller of two-player games; an inn gets one more seat for it.</summary>
    public GameObject AddVoyageurNeutre()
    {
        // Index howManyPlayers gives the neutral traveller id and order howManyPlayers + 1, after
        // every real player. The caller appends it to players.
        GameObject neutre = InitialiserJoueur(howManyPlayers);
        PlayerClass pc = neutre.GetComponent<PlayerClass>();
        pc.isNeutre = true;
        pc.personnage = GameManager.gm.voyageurneutre;
        pc.ordre = howManyPlayers + 1;
        UIManager.uim.SetMeshCharacter(neutre);

        anyNeutrePlayer = true;
        // Each inn gains one seat per call, so this must run once per game for the inns to fit
        // everyone.
        foreach (GameObject st in PlateauManager.pm.stations)
        {
            if (st.GetComponent<StationClass>().type == StationClass.Stations.Relais)
            {
                st.GetComponent<StationClass>().emplacements++;
            }
        }
        return neutre;
    }

    /// <summary>
    /// Draws without removing; callers remove the pick from voyageurs. An empty pool makes the
    /// index throw.
    /// </summary>
    public CharacterClass RandomCharacter()
    {
        List<CharacterClass> voyageurs = GameManager.gm.voyageurs;
        return voyageurs[Random.Range(0, voyageurs.Count)];
    }

    /// <summary>Deals the orders 1 to n at random; the neutral traveller comes last.</summary>
    public void PlayerOrder()
    {
        // Orders run from 1 to howManyPlayers and are shuffled; n advances only for real players,
        // so their number must not exceed howManyPlayers.
        List<int> ordres = new List<int>();
        for (int i = 1; i <= howManyPlayers; i++)
        {
            ordres.Add(i);
        }
        ordres.Shuffle();

        int n = 0;
        foreach (GameObject player in players)
        {
            PlayerClass pc = player.GetComponent<PlayerClass>();
            pc.ordre = pc.isNeutre ? howManyPlayers + 1 : ordres[n++];
        }
    }

    public void RandomColorPlayer()
    {
        // A copy, so shuffling leaves the static palette unchanged; the neutral traveller is
        // painted grey instead.
        List<Color> palette = new List<Color>(couleurs);
        palette.Shuffle();

        for (int i = 0; i < players.Count; i++)
        {
            PlayerClass pc = players[i].GetComponent<PlayerClass>();
            pc.couleur = pc.isNeutre ? new Color(0.5f, 0.5f, 0.5f) : palette[i % palette.Count];
            players[i].transform.FindChild("IconJoueur/Icon_Couleur1").GetComponent<SpriteRenderer>().color = pc.couleur;
            players[i].transform.FindChild("IconJoueur/Icon_Couleur2").GetComponent<SpriteRenderer>().color = pc.couleur;
        }
    }

    /// <summary>
    /// Each traveller stands at the start inn on the place of its order; the first in order is seated
    /// last, as it moves first.
    /// </summary>
    public void PlacePlayersOnStart()
    {
        StationClass depart = startRelais.GetComponent<StationClass>();
        List<GameObject> parOrdre = new List<GameObject>(players);
        // Sorted by descending order, so orders 3, 1, 2 join occupants as 3, 2, 1; the traveller
        // of order 1 is the last arrival, and Premier lets it move first. Each seat is the child
        // Place{ordre}, so the neutral traveller uses Place{howManyPlayers + 1}.
        parOrdre.Sort((a, b) => b.GetComponent<PlayerClass>().ordre.CompareTo(a.GetComponent<PlayerClass>().ordre));

        foreach (GameObject player in parOrdre)
        {
            PlayerClass pc = player.GetComponent<PlayerClass>();
            Transform place = startRelais.transform.FindChild("Emplacement/Place" + pc.ordre + "/Place_Position");
            player.transform.position = place.position;
            pc.agent.destination = place.position;
            pc.stationActuelle = startRelais;
            pc.idStationOccupied = depart.id;
            depart.occupants.Add(player);
        }
        // Needs exact equality; any mismatch between travellers and seats leaves it false.
        allPlayersRelais = depart.occupants.Count == depart.emplacements;
    }

    public void AfficherInfosPlayer(GameObject joueur)
    {
        // One HUD per player name; a second call for the same player does nothing.
        if (UIManager.uim.canvas_UI.transform.FindChild(joueur.name + "_Infos"))
        {
            return;
        }
        GameObject infos = new GameObject(joueur.name + "_Infos");
        infos.transform.SetParent(UIManager.uim.canvas_UI.transform);
        new GameObject("Medaillon").AddComponent<Image>().transform.SetParent(infos.transform);
        new GameObject("Infos_Text").AddComponent<Text>().transform.SetParent(infos.transform);
    }

    /// <summary>Removes the HUD of every player who is no longer in the game.</summary>
    public void SupprimerInfosPlayer()
    {
        // Destroy is deferred to the end of the frame, so removing children inside this loop does
        // not disturb the iteration; p && skips destroyed players.
        foreach (Transform infos in UIManager.uim.canvas_UI.transform)
        {
            if (infos.name.EndsWith("_Infos") && !players.Exists(p => p && p.name + "_Infos" == infos.name))
            {
                Destroy(infos.gameObject);
            }
        }
    }

    #endregion

    #region Scores

    /// <summary>
    /// A negative n removes coins, with no effect shown and no floor at zero.
    /// </summary>
    public void AddCoins(PlayerClass p, int n)
    {
        p.piece += n;
        if (n > 0)
        {
            p.ShowPointCoinEffects(true, false);
        }
        UIManager.uim.RefreshPlayersInfos();
    }

    public void AddNonCollectionPoints(PlayerClass p, int n)
    {
        p.pointDeVictoireNonCollection += n;
        if (n > 0)
        {
            p.ShowPointCoinEffects(false, true);
        }
        UIManager.uim.RefreshPlayersInfos();
    }

    /// <summary>The coins leave the purse for the temple; each is a point.</summary>
    public void AddCoinsToTemple(PlayerClass p, int n)
    {
        // Each coin moves from the purse to the offering and becomes one non-collection point; the
        // offering later ranks the player in ResultatTemple.
        p.piece -= n;
        p.offrandeTemple += n;
        AddNonCollectionPoints(p, n);
    }

    public void AddCardToCollection(PlayerClass p, CardClass c)
    {
        p.collection.Add(c);
        UpdateCollectionPoints(p);
        UIManager.uim.RefreshPlayersInfos();
    }

    /// <summary>
    /// Counts the collection again: a meal is worth its points (6); souvenirs score by sets of different
    /// families, 1, 3, 5 and 7 for the 1st to 4th of a set.
    /// </summary>
    public void UpdateCollectionPoints(PlayerClass p)
    {
        // Counters are reset first, so the method can run after every change and still give the
        // full total.
        p.ind_nourriture = p.ind_culture = p.ind_accessoire = p.ind_vetement = 0;
        p.howmanySouvenirs = p.howmanyRencontres = p.howmanySourcesChaudes = p.howmanyCoinRepas = 0;
        int points = 0;

        foreach (CardClass c in p.collection)
        {
            switch (c.categorie)
            {
                case CardClass.Categories.Relais:
                    // A meal adds its victory value, and its cost feeds howmanyCoinRepas, the
                    // Gourmet criterion.
                    points += c.valeurVictoire;
                    p.howmanyCoinRepas += c.cout;
                    break;
                case CardClass.Categories.Rencontre:
                    p.howmanyRencontres++;
                    break;
                case CardClass.Categories.SourceChaude:
                    p.howmanySourcesChaudes++;
                    break;
                case CardClass.Categories.Echoppe:
                    p.howmanySouvenirs++;
                    if (c.echoppeFamille == CardClass.Familles.nourriture) p.ind_nourriture++;
                    if (c.echoppeFamille == CardClass.Familles.culture) p.ind_culture++;
                    if (c.echoppeFamille == CardClass.Familles.accessoire) p.ind_accessoire++;
                    if (c.echoppeFamille == CardClass.Familles.vetement) p.ind_vetement++;
                    break;
            }
        }

        // La j-ième série compte les familles dont le joueur a au moins j souvenirs: k souvenirs valent k².
        int[] familles = { p.ind_nourriture, p.ind_culture, p.ind_accessoire, p.ind_vetement };
        // Example: nourriture 2, culture 1, accessoire 1 and vetement 0 give howmanySouvenirs 4. j
        // = 1 counts 3 families (9 points), j = 2 counts 1 (1 point), and j = 3 and 4 count none,
        // for a total of 10. Looping to the souvenir count always covers the largest family.
        for (int j = 1; j <= p.howmanySouvenirs; j++)
        {
            int k = System.Array.FindAll(familles, f => f >= j).Length;
            points += k * k;
        }

        p.pointDeVictoireCollection = points;
    }

    /// <summary>The most generous giver gets 10 points, the second 7, the third 4, every other giver 2.</summary>
    public void ResultatTemple()
    {
        int[] gains = { 10, 7, 4 };

        foreach (GameObject player in players)
        {
            PlayerClass pc = player.GetComponent<PlayerClass>();
            if (pc.offrandeTemple <= 0)
            {
                continue;
            }
            // Rank is 1 plus the number of travellers who gave strictly more, so ties share a
            // rank: offerings 5, 5 and 3 rank 1, 1 and 3 and earn 10, 10 and 4. Travellers who
            // gave nothing get no rank.
            pc.classementPlayerTemple = 1 + players.FindAll(q => q.GetComponent<PlayerClass>().offrandeTemple > pc.offrandeTemple).Count;
            pc.pointWinWithTemple = pc.classementPlayerTemple <= 3 ? gains[pc.classementPlayerTemple - 1] : 2;
            pc.pointsTempleAtEOG = pc.pointWinWithTemple;
            // The neutral traveller is ranked and can push others down, but receives no points.
            if (!pc.isNeutre)
            {
                AddNonCollectionPoints(pc, pc.pointWinWithTemple);
            }
        }
    }

    /// <summary>
    /// The end-of-game accomplishments (ties all win), then the ranking by points on its panel.
    /// </summary>
    public void ClassementFinal()
    {
        // Only real players compete for accomplishments and rankings.
        List<PlayerClass> voyageurs = new List<PlayerClass>();
        foreach (GameObject player in players)
        {
            if (!player.GetComponent<PlayerClass>().isNeutre)
            {
                voyageurs.Add(player.GetComponent<PlayerClass>());
            }
        }

        foreach (CardClass accomplissement in GameManager.gm.accomplissements)
        {
            System.Func<PlayerClass, int> critere = null;
            switch (accomplissement.nom)
            {
                case "Gourmet": critere = p => p.howmanyCoinRepas; break;
                case "Collectionneur": critere = p => p.howmanySouvenirs; break;
                case "Bavard": critere = p => p.howmanyRencontres; break;
                case "Baigneur": critere = p => p.howmanySourcesChaudes; break;
            }
            // Accomplishments with other names earn nothing here.
            if (critere == null)
            {
                continue;
            }

            // The best starts at 0, so nobody wins a criterion that everyone scored zero in, and
            // all travellers equal to the best win. A winner gets the card in its collection,
            // which recounts collection points, plus the card's victory value.
            int meilleur = 0;
            voyageurs.ForEach(p => meilleur = System.Math.Max(meilleur, critere(p)));
            foreach (PlayerClass p in voyageurs)
            {
                if (meilleur > 0 && critere(p) == meilleur)
                {
                    AddCardToCollection(p, accomplissement);
                    AddNonCollectionPoints(p, accomplissement.valeurVictoire);
                    if (p.personnage.nom == CharacterClass.CharacterName.Mitsukuni)
                    {
                        p.personnage.Pouvoir_Mitsukuni(p, accomplissement);
                    }
                }
            }
        }

        // Ties share a rank as in the temple: 40, 40 and 35 give 1, 1 and 3. Each line reads rank,
        // name, character and points.
        voyageurs.Sort((a, b) => b.pointDeVictoire.CompareTo(a.pointDeVictoire));
        string texte = "";
        foreach (PlayerClass p in voyageurs)
        {
            p.classementfinal = 1 + voyageurs.FindAll(q => q.pointDeVictoire > p.pointDeVictoire).Count;
            texte += p.classementfinal + ". " + p.name + " (" + p.personnage.nom + ") " + p.pointDeVictoire + "\n";
        }

        // isGameOver also stops IndicateWhoIsFirst and ChoisirStation.
        GameManager.gm.isGameOver = true;
        GameObject classement = UIManager.uim.canvas_UI.transform.FindChild("Classement_Panel").gameObject;
        classement.SetActive(true);
        classement.transform.FindChild("Text").GetComponent<Text>().text = texte;
    }

    #endregion

    #region Tours

    /// <summary>
    /// The traveller furthest back on the road moves; on one station the later arrival moves first.
    /// </summary>
    public GameObject WhoIsFirst()
    {
        return Premier(true);
    }

    /// <summary>The player who moves first of the two, who also plays the neutral traveller.</summary>
    public GameObject WhoIsFirstTwoPlayers()
    {
        return Premier(false);
    }

    /// <summary>
    /// Picks the traveller with the lowest station id; on equal ids, the one later in pc's station
    /// occupants wins. Example: A at id 3 and B and C at id 5 with occupants [B, C] gives A;
    /// without A, it gives C. Returns null when no traveller qualifies.
    /// </summary>
    private GameObject Premier(bool avecNeutre)
    {
        GameObject premier = null;
        foreach (GameObject joueur in players)
        {
            PlayerClass pc = joueur.GetComponent<PlayerClass>();
            if (pc.isNeutre && !avecNeutre)
            {
                continue;
            }
            if (premier == null)
            {
                premier = joueur;
                continue;
            }
            PlayerClass pp = premier.GetComponent<PlayerClass>();
            List<GameObject> occupants = pc.stationActuelle.GetComponent<StationClass>().occupants;
            if (pc.idStationOccupied < pp.idStationOccupied
                || (pc.idStationOccupied == pp.idStationOccupied && occupants.IndexOf(joueur) > occupants.IndexOf(premier)))
            {
                premier = joueur;
            }
        }
        return premier;
    }

    /// <summary>
    /// Marks the player to move; opens the next journey when all travellers are at the inn, ends the
    /// game at the last inn, and starts the turn of an AI.
    /// </summary>
    public void IndicateWhoIsFirst(GameObject first, bool gameStart)
    {
        if (first == null || GameManager.gm.isGameOver)
        {
            return;
        }

        PlayerClass pc = first.GetComponent<PlayerClass>();
        // The neutral traveller is played by the leading real player, taking its AI flag and its
        // id as online_id so that player's client gets the turn.
        if (pc.isNeutre)
        {
            PlayerClass meneur = WhoIsFirstTwoPlayers().GetComponent<PlayerClass>();
            pc.isIA = meneur.isIA;
            pc.online_id = meneur.id;
        }

        foreach (GameObject player in players)
        {
            player.GetComponent<PlayerClass>().isFirst = player == first;
        }
        // Stays true only when the same traveller is marked again while still walking, so a
        // refresh mid-move grants no second move.
        tourJoue = UIManager.uim.currentPlayer == first && pc.isMoving;
        UIManager.uim.currentPlayer = first;
        // It is my turn if the mover is human and the game is local, or if its id or controlling
        // online_id equals this client's network id.
        GameManager.gm.isMyTurn = !pc.isIA && (!GameManager.gm.onlineGame || pc.id == GameManager.gm.yourPlayerIdOnNetwork || pc.online_id == GameManager.gm.yourPlayerIdOnNetwork);
        UIManager.uim.RefreshPlayersInfos();

        bool maitre = !GameManager.gm.onlineGame || PhotonNetwork.isMasterClient;

        // Only the master, or a local game, opens a journey, and only once per idJourney. A full
        // end inn at that moment ends the game for everyone; otherwise SendFinDeTourIAonRelais
        // goes to all clients.
        if (allPlayersRelais && journeeOuverte != idJourney && maitre)
        {
            journeeOuverte = idJourney;
            StationClass fin = endRelais.GetComponent<StationClass>();
            if (fin.occupants.Count == fin.emplacements)
            {
                GameManager.gm.isGameOver = true;
                GameManager.gm.photonView.RPC("SendFinDuGameToPlayers", PhotonTargets.All);
                return;
            }
            GameManager.gm.photonView.RPC("SendFinDeTourIAonRelais", PhotonTargets.All);
        }

        if (GameManager.gm.onlineGame)
        {
            // Only the master tells other clients to refresh the first player; every client
            // receives SendSetTimer.
            if (PhotonNetwork.isMasterClient)
            {
                GameManager.gm.photonView.RPC("RefreshFirstPlayerForAll", PhotonTargets.Others);
            }
            GameManager.gm.photonView.RPC("SendSetTimer", PhotonTargets.All);
        }

        // An AI turn starts only on the master or in a local game, so it runs on one machine; at
        // game start the launch coroutine runs instead, after one second.
        if (gameStart)
        {
            GameManager.gm.StartCoroutine(GameManager.gm.WaitUntillaunchGame(1.0f));
        }
        else if (pc.isIA && maitre)
        {
            first.GetComponent<IAScript>().LancerTourIA();
        }
    }

    /// <summary>
    /// The player to move goes to that station, once the game view is open: only ahead, not past the
    /// next inn, with a free seat, and not to a panorama it has finished; a human moves only on its turn.
    /// </summary>
    public bool ChoisirStation(GameObject station)
    {
        GameObject joueur = UIManager.uim.currentPlayer;
        // No move is allowed while there is no current player or the character choice scene is
        // shown.
        if (!joueur || UIManager.uim.sceneChoixPersonnage.activeSelf)
        {
            return false;
        }
        PlayerClass pc = joueur.GetComponent<PlayerClass>();
        StationClass s = station.GetComponent<StationClass>();

        // The next inn is the smallest inn id above the traveller's; at 0 with inns at 14 and 28
        // it is 14, so ids 1 to 14 are reachable. Past the last inn it stays int.MaxValue, leaving
        // no upper limit.
        int prochainRelais = int.MaxValue;
        foreach (GameObject st in PlateauManager.pm.stations)
        {
            StationClass sc = st.GetComponent<StationClass>();
            if (sc.type == StationClass.Stations.Relais && sc.id > pc.idStationOccupied && sc.id < prochainRelais)
            {
                prochainRelais = sc.id;
            }
        }

        // A panorama is finished at level 5 for "Panorama Mer", 4 for "Panorama Montagne" and 3
        // for "Panorama Riziere"; the neutral traveller is never blocked.
        bool panoramaTermine = s.type == StationClass.Stations.Panorama && !pc.isNeutre
            && ((s.nom == "Panorama Mer" && pc.niveauPanoramaMer >= 5) || (s.nom == "Panorama Montagne" && pc.niveauPanoramaMontagne >= 4) || (s.nom == "Panorama Riziere" && pc.niveauPanoramaRiziere >= 3));

        // A move is refused once this turn has moved, after game over, outside a human's turn,
        // backwards or in place, past the next inn, onto a full station, or to a finished
        // panorama.
        if (tourJoue || GameManager.gm.isGameOver || (!pc.isIA && !GameManager.gm.isMyTurn) || s.id <= pc.idStationOccupied || s.id > prochainRelais || s.occupants.Count >= s.emplacements || panoramaTermine)
        {
            if (!pc.isIA)
            {
                Debug.Log("Le voyageur " + pc.name + " ne peut pas aller à la station " + s.id + ".");
            }
            return false;
        }

        // The move itself happens in ChoisirStation_Online, sent to every client including this
        // one.
        photonView.RPC("ChoisirStation_Online", PhotonTargets.All, pc.id, s.id);
        return true;
    }

    #endregion

    #region RPC

    public PlayerClass Joueur(int idPlayer)
    {
        // Returns null when no player has that id.
        GameObject joueur = players.Find(p => p.GetComponent<PlayerClass>().id == idPlayer);
        return joueur ? joueur.GetComponent<PlayerClass>() : null;
    }

    /// <summary>The move, on every client: the traveller leaves its station for that one.</summary>
    [PunRPC]
    void ChoisirStation_Online(int idPlayer, int idStation)
    {
        // Set first on every client, so none accepts another move this turn.
        tourJoue = true;
        PlayerClass pc = Joueur(idPlayer);
        // The station id must exist, or Find gives null and the lookup throws.
        StationClass s = PlateauManager.pm.stations.Find(st => st.GetComponent<StationClass>().id == idStation).GetComponent<StationClass>();
        StationClass ancienne = pc.stationActuelle.GetComponent<StationClass>();
        ancienne.RetirerUnOccupant(pc.gameObject);
        ancienne.StopAudioStation();
        // Arrival audio plays only on the client whose turn it is; the leaving station's audio
        // stops everywhere.
        if (GameManager.gm.isMyTurn)
        {
            s.LaunchStartAudio();
        }
        s.AjouterUnOccupant(pc.gameObject);
    }

    [PunRPC]
    void ActivationYoshiyasuPouvoir(int idPlayer)
    {
        // Every client receives the call, but only the targeted player's client opens the panel.
        if (idPlayer == GameManager.gm.yourPlayerIdOnNetwork)
        {
            UIManager.uim.SetYoshiyasuPanel();
        }
    }

    [PunRPC]
    void AddVoyageurNeutreOnline()
    {
        // Each client builds and appends its own neutral traveller, raising its own inn seats.
        players.Add(AddVoyageurNeutre());
    }

    [PunRPC]
    void ChangePlayerWithIA(int idPlayer)
    {
        PlayerClass pc = Joueur(idPlayer);
        if (pc == null)
        {
            return;
        }
        pc.isIA = true;
        // Only when this player is to move, has not moved yet and the game has launched does the
        // master start its AI turn.
        if (UIManager.uim.currentPlayer == pc.gameObject && !tourJoue && GameManager.gm.gameLaunched && PhotonNetwork.isMasterClient)
        {
            pc.GetComponent<IAScript>().LancerTourIA();
        }
    }

    [PunRPC]
    void EffetRencontre_Online(int idPlayer, int idCard, string rencontre)
    {
        CardClass card = GameManager.gm.allcards.Find(c => c.categorie == CardClass.Categories.Rencontre && c.id == idCard);
        // The encounter name is parsed back into its enum; a name that is not a member makes
        // Enum.Parse throw.
        card.EffetRencontre(Joueur(idPlayer), (CardClass.Rencontres)System.Enum.Parse(typeof(CardClass.Rencontres), rencontre));
    }

    [PunRPC]
    void IAPlayerArrivedAtStation_ForClients()
    {
        CameraNewControlsScript.ccs.ZoomAuto();
    }

    [PunRPC]
    void PopFeedbackCoin(int idPlayer)
    {
        PlayerClass pc = Joueur(idPlayer);
        // Spawns the feedback one unit below the player's icon.
        Instantiate(pc.iaScript.feedbackCoin, pc.transform.FindChild("IconJoueur").position - new Vector3(0, 1.0f, 0), Quaternion.identity);
    }

    [PunRPC]
    void PopFeedbackPoint(int idPlayer)
    {
        PlayerClass pc = Joueur(idPlayer);
        Instantiate(pc.iaScript.feedbackPoint, pc.transform.FindChild("IconJoueur").position - new Vector3(0, 1.0f, 0), Quaternion.identity);
    }

    [PunRPC]
    void ShowTurnToFirstPlayer(int idPlayer)
    {
        // Each client sets its own turn flag by comparing the id with its network id.
        GameManager.gm.isMyTurn = idPlayer == GameManager.gm.yourPlayerIdOnNetwork;
    }

    [PunRPC]
    void ValiderFreeItemSasayakko(int idPlayer, string nomCarte)
    {
        // The Echoppe card is looked up by name and added, and the collection is recounted.
        AddCardToCollection(Joueur(idPlayer), GameManager.gm.allcards.Find(c => c.categorie == CardClass.Categories.Echoppe && c.nom == nomCarte));
    }

    #endregion
}
