/*
 * Runs one board station: it seats players in numbered slots, applies the station's effect
 * according to its type, and drives the station's building, scenery, particle and audio feedback.
 * AjouterUnOccupant is the entry point: it checks capacity, calls DeplacerJoueur (which calls
 * PlacerNouvelOccupant to pick a slot and toggle the pop effects), then ExecuterActionStation, and
 * then opens the matching camera transition or panel. The player's position in the occupants list
 * gives the slot number. Update watches the isPopped and needToPaint flags that other methods set,
 * and fades the scenery's vertex alpha each frame while needToSetGrassColor holds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StationClass : MonoBehaviour {

    public enum Stations { Default, Panorama, SourceChaude, Rencontre, Relais, Echoppe, Temple, Ferme }

    public int id;
    public string nom;
    public Stations type;
    /// <summary>
    /// Capacity: AjouterUnOccupant refuses a player once occupants.Count reaches it, and
    /// PlacerNouvelOccupant marks the arrival that fills it as the last one.
    /// </summary>
    public int emplacements;
    public bool doubleemplacement;
    /// <summary>
    /// Kept in arrival order; after an Add, Count is the 1-based slot of the newest player, which
    /// selects the child "Emplacement/PlaceN".
    /// </summary>
    public List<GameObject> occupants;

    public Sprite sprite;
    public Sprite iconMap;

    public GameObject touchParticlesEffect;

    public AudioClip audioStartEnterStation;
    public GameObject audioAmbianceStation;
    public GameObject helpbox;
    public string description;

    public bool isSelected;
    /// <summary>
    /// Set when the station's effects are launched and cleared when they stop; Update fades the
    /// scenery toward alpha 0 while it is true and toward 1 while it is false.
    /// </summary>
    public bool isPopped;
    public bool needToSetColor;
    /// <summary>
    /// Keeps Update fading the scenery's vertex alpha every frame until the ToSetGrassColor
    /// coroutine clears it after its delay.
    /// </summary>
    public bool needToSetGrassColor;
    public bool stayColored;

    public float speedToColorForBatiment;
    public float speedToWhiteForBatiment;

    public float speedToColorForDecors;
    public float speedToWhiteForDecors;

    /// <summary>
    /// Working state for SetAlphaVertices, overwritten for each mesh it touches.
    /// </summary>
    private Mesh mesh;
    private int verticesLength;
    private Color[] colors;
    /// <summary>
    /// Shared buffer that Start, Update, ColorStation and UnColorStation each refill before they
    /// use it.
    /// </summary>
    private Transform[] parentComponents;
    private Animator anim;

    public bool needToPaint;
    private ParticleSystem ps_child;
    private Animator an_child;

    /// <summary>
    /// Reused by AjouterUnOccupant, which clears it on entry, to hold the cards the station gave
    /// before they go to a menu or a transition.
    /// </summary>
    private List<CardClass> cardsAjouterOccupant = new List<CardClass>();

    void Start()
    {
        // When buildings stay colored, every building part is painted from the start, and Update
        // then skips the scenery fading.
        if (PlateauManager.pm.batimentStayColored)
        {
            parentComponents = transform.FindChild("Batiment").GetComponentsInChildren<Transform>();
            foreach(Transform a in parentComponents)
            {
                ColorIt(a.gameObject, 0);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Painting waits for the next frame: a caller sets needToPaint, and ColorStation runs here
        // once because the flag is reset first.
        if (needToPaint) 
        {
            needToPaint = false;
            ColorStation();
        }
        // GetComponentsInChildren includes the Decors root itself. The fade moves each vertex only
        // part of the way per frame, so it needs many frames while the flag holds.
        if (needToSetGrassColor && !PlateauManager.pm.batimentStayColored)
        {
            parentComponents = transform.FindChild("Decors").GetComponentsInChildren<Transform>();
            int arrayNumber = parentComponents.Length;

            if (isPopped)
            {
                for (int i = 0; i < arrayNumber; i++)
                {
                    SetAlphaVertices(parentComponents[i].gameObject, 0, speedToColorForDecors);
                }
            }
            else
            {
                for (int i = 0; i < arrayNumber; i++)
                {
                    SetAlphaVertices(parentComponents[i].gameObject, 1, speedToWhiteForDecors);
                }
            }
        }
        // Unpops the station automatically once the last occupant has left, so the effects do not
        // stay on an empty station.
        if (occupants.Count == 0 && isPopped)
        {
            isPopped = false;
            StopFXOnStation();
        }
    }

    //Ajouter un joueur en tant qu'occupant
    public bool AjouterUnOccupant(GameObject player)
    {
        // The list is shared across calls, so it is emptied first and leftovers from an earlier
        // arrival cannot reach a menu.
        cardsAjouterOccupant.Clear();
        cardsAjouterOccupant.TrimExcess();
        PlayerClass playerScript = player.GetComponent<PlayerClass>();
        // Returns true whenever a slot is free, even if the branches below end up not moving the
        // player; it returns false only when the station is full.
        if (occupants.Count < emplacements)
        {
            if (!playerScript.isIA)
            {
                // Panorama stations are told apart by nom. Each panorama has its own cap on the
                // player's level (Mer below 5, Montagne below 4, Riziere below 3). At the cap the
                // player is not moved, and a nom that matches no case does nothing.
                if (type == Stations.Panorama && !playerScript.isNeutre)
                {
                    switch (nom)
                    {
                        case "Panorama Mer":
                            if (playerScript.niveauPanoramaMer < 5)
                            {
                                DeplacerJoueur(player);
                                ExecuterActionStation(player);
                                // In an online game the camera transition plays only on the client
                                // of the player who arrived; offline it always plays.
                                if (!GameManager.gm.onlineGame || GameManager.gm.yourPlayerIdOnNetwork == playerScript.id)
                                {
                                    StartCoroutine(CameraNewControlsScript.ccs.LaunchCameraPanoramaTransition("Mer", playerScript.niveauPanoramaMer));
                                }
                            }
                            else
                            {
                                Debug.Log("Vous avez déjà compléter ce panorama!");
                            }
                            break;
                        case "Panorama Montagne":
                            if (playerScript.niveauPanoramaMontagne < 4)
                            {
                                DeplacerJoueur(player);
                                ExecuterActionStation(player);
                                if (!GameManager.gm.onlineGame || GameManager.gm.yourPlayerIdOnNetwork == playerScript.id)
                                {
                                    StartCoroutine(CameraNewControlsScript.ccs.LaunchCameraPanoramaTransition("Montagne", playerScript.niveauPanoramaMontagne));
                                }
                            }
                            else
                            {
                                Debug.Log("Vous avez déjà compléter ce panorama!");
                            }
                            break;
                        case "Panorama Riziere":
                            if (playerScript.niveauPanoramaRiziere < 3)
                            {
                                DeplacerJoueur(player);
                                ExecuterActionStation(player);
                                if (!GameManager.gm.onlineGame || GameManager.gm.yourPlayerIdOnNetwork == playerScript.id)
                                {
                                    StartCoroutine(CameraNewControlsScript.ccs.LaunchCameraPanoramaTransition("Riziere", playerScript.niveauPanoramaRiziere));
                                }
                            }
                            else
                            {
                                Debug.Log("Vous avez déjà compléter ce panorama!");
                            }
                            break;
                    }
                }
                else
                {
                    // This branch covers non-panorama stations and neutral players (a neutral
                    // player at a Panorama also lands here, because the branch above needs
                    // !isNeutre). The player is seated before any effect runs, which EffetRelais
                    // relies on when it checks occupants.Count == 1.
                    DeplacerJoueur(player);
                    if (!playerScript.isNeutre)
                    {
                        // Online, only the arriving player's own client runs the station action.
                        // Other clients seat the player and nothing more in this branch.
                        if (GameManager.gm.onlineGame && GameManager.gm.yourPlayerIdOnNetwork == playerScript.id)
                        {
                            // For Temple the transition starts here, with no ExecuterActionStation
                            // call in this branch.
                            if (type == Stations.Temple)
                            {
                                StartCoroutine(CameraNewControlsScript.ccs.LaunchTempleTransition());
                            }
                            else
                            {
                                cardsAjouterOccupant = ExecuterActionStation(player);
                                if (type == Stations.Relais)
                                {
                                    UIManager.uim.SetRelaisMenu(cardsAjouterOccupant);
                                }
                                else if (type == Stations.Echoppe)
                                {
                                    StartCoroutine(CameraNewControlsScript.ccs.LaunchEchoppeTransition(cardsAjouterOccupant));
                                }
                                else if (type == Stations.Rencontre)
                                {
                                    if (playerScript.personnage.nom != CharacterClass.CharacterName.Yoshiyasu)
                                    {
                                        StartCoroutine(CameraNewControlsScript.ccs.LaunchRencontreTransition(cardsAjouterOccupant));
                                    }
                                }
                                else
                                {
                                    // Stations with no dedicated screen (Ferme, SourceChaude,
                                    // Panorama reached through other paths) only reset the turn
                                    // timer.
                                    TimerScript.tm.ResetTurnTimer();
                                }
                            }
                        }
                        else if (!GameManager.gm.onlineGame)
                        {
                            if (type != Stations.Temple)
                            {
                                cardsAjouterOccupant = ExecuterActionStation(player);
                                if (type == Stations.Relais)
                                {
                                    UIManager.uim.SetRelaisMenu(cardsAjouterOccupant);
                                }
                                if (type == Stations.Echoppe)
                                {
                                    StartCoroutine(CameraNewControlsScript.ccs.LaunchEchoppeTransition(cardsAjouterOccupant));
                                }
                                // A Yoshiyasu player gets no encounter transition: EffetRencontre
                                // runs that character's power and returns null.
                                if (type == Stations.Rencontre && playerScript.personnage.nom != CharacterClass.CharacterName.Yoshiyasu)
                                {
                                    StartCoroutine(CameraNewControlsScript.ccs.LaunchRencontreTransition(cardsAjouterOccupant));
                                }
                            }
                            else
                            {
                                StartCoroutine(CameraNewControlsScript.ccs.LaunchTempleTransition());
                            }
                        }
                    }
                    else if (type == Stations.Temple)
                    {
                        ExecuterActionStation(player);
                    }
                    else if (type == Stations.Relais)
                    {
                        cardsAjouterOccupant = ExecuterActionStation(player);
                        UIManager.uim.SetRelaisMenu(cardsAjouterOccupant);
                    }
                }
            }
            else
            {
                DeplacerJoueur(player);
                // AI players are seated everywhere, but a Panorama effect runs for them only
                // online on a non-master client.
                if (GameManager.gm.onlineGame && !PhotonNetwork.isMasterClient && type == Stations.Panorama)
                {
                    ExecuterActionStation(player);
                }
            }
            return true;
        }
        else
        {
            Debug.LogWarning("Il n'y a plus de place sur cette station.");
            return false;
        }
    }

    //Retirer un joueur en tant qu'occupant
    public void RetirerUnOccupant(GameObject player)
    {
        // The animator reset targets the slot with the highest number, PlaceN for the current
        // Count, and this happens before the removal, not the slot that player holds.
        if (occupants.Count > 0)
        {
            if (transform.FindChild("Emplacement/Place" + occupants.Count).GetComponent<Animator>())
            {
                transform.FindChild("Emplacement/Place" + occupants.Count).GetComponent<Animator>().SetBool("isPainted", false);
            }
            occupants.Remove(player);
            player.GetComponent<PlayerClass>().isLastArrived = false;
            // When the relais empties, the all-players-at-relais flag is dropped again;
            // PlacerNouvelOccupant sets it when the relais fills.
            if (occupants.Count == 0 && type == Stations.Relais)
            {
                PlayerManager.pmscript.allPlayersRelais = false;
            }
            //Retirer le médaillon sur la map
            UIManager.uim.LeaveMedaillonOnMap(this, PlayerManager.pmscript.idJourney, player);
        }
    }
    
    //Déplacement physique du joueur sur la station
    public void DeplacerJoueur(GameObject player)
    {
        occupants.Add(player);
        PlacerNouvelOccupant(player);
        // The check is on offlineGame, not onlineGame: in that mode, moving the local player's own
        // piece ends their turn.
        if (GameManager.gm.offlineGame)
        {
            if (player.GetComponent<PlayerClass>().id == GameManager.gm.yourPlayerIdOnNetwork)
            {
                GameManager.gm.isMyTurn = false;
            }
        }
    }
    
    //Action à effectuer si le joueur est le dernier arrivé
    public void PlacerNouvelOccupant(GameObject player)
    {
        // Called right after occupants.Add, so Count is this player's slot. Example: a second
        // arrival is sent to "Emplacement/Place2/Place_Position", which becomes the nav mesh goal
        // and is appended to pathToWalk.
        if (occupants.Count > 0)
        {
            player.GetComponent<PlayerClass>().idStationOccupied = id;
            player.GetComponent<PlayerClass>().targetToMove = transform.Find("Emplacement/Place" + occupants.Count + "/Place_Position").gameObject;
            player.GetComponent<PlayerClass>().SetNavMeshGoal(player.GetComponent<PlayerClass>().targetToMove);
            player.GetComponent<PlayerClass>().isMoving = true;
            player.GetComponent<PlayerClass>().stationActuelle = this.gameObject;
            player.GetComponent<PlayerClass>().pathToWalk.Add(player.GetComponent<PlayerClass>().targetToMove.transform.position);
            //Placer le médaillon sur la map
            UIManager.uim.MoveMedaillonOnMap(this, PlayerManager.pmscript.idJourney, player);
            // Example: with emplacements = 3, the third arrival gets isLastArrived = true. On a
            // Relais that marks all players as gathered and moves idJourney to the next journey.
            if (occupants.Count == emplacements)
            {
                player.GetComponent<PlayerClass>().isLastArrived = true;
                switch (type)
                {
                    case Stations.Relais:
                        PlayerManager.pmscript.allPlayersRelais = true;
                        PlayerManager.pmscript.idJourney++;
                        break;
                }
            }
            else
            {
                player.GetComponent<PlayerClass>().isLastArrived = false;
            }
            // This toggles, so each arrival flips the pop state: it turns the effects on when they
            // were off and off when they were on.
            LaunchAnimPopStation();
        }
    }

    /* Exécuter l'action de la station :
     * Toujours retourner une liste de carte
     */
    public List<CardClass> ExecuterActionStation(GameObject player)
    {
        // Ferme, Temple, Panorama and Default add nothing, so the caller gets an empty list for
        // them. Rencontre and SourceChaude add exactly one entry, which is null for a Yoshiyasu
        // encounter.
        List<CardClass> cards = new List<CardClass>();
        switch (type)
        {
            case Stations.Relais:
                cards = EffetRelais(player);
                break;
            case Stations.Ferme:
                EffetFerme(player);
                break;
            case Stations.Echoppe:
                cards = EffetEchoppe(player);
                break;
            case Stations.Temple:
                EffetTemple(player);
                break;
            case Stations.Rencontre:
                cards.Add(EffetRencontre(player));
                break;
            case Stations.SourceChaude:
                cards.Add(EffetSourceChaude(player));
                break;
            case Stations.Panorama:
                EffetPanorama(player, nom);
                break;
            case Stations.Default:
                break;
        }
        return cards;
    }

    //Ferme : affiche au centre
    public void EffetFerme(GameObject player)
    {
        // Both branches credit 3 coins; only a human player also gets the coin burst from the
        // object named "CoinGenerator". The notification is shown to everyone.
        if (player.GetComponent<PlayerClass>().isIA)
        {
            PlayerManager.pmscript.AddCoins(player.GetComponent<PlayerClass>(), 3);
        }
        else
        {
            PlayerManager.pmscript.AddCoins(player.GetComponent<PlayerClass>(), 3);
            GameObject.Find("CoinGenerator").GetComponent<ItemsGeneratorScript>().ShootItems(3);
        }
        UIManager.uim.CreateCoinNotification(player.GetComponent<PlayerClass>(), 3);
    }
    //Rencontre : pioche une carte rencontre
    public CardClass EffetRencontre(GameObject player)
    {
        // A Yoshiyasu player draws no card and the method ends at return null. Online, a human's
        // power goes through an RPC to all clients; offline it opens the local panel; an AI always
        // uses its own routine.
        if (GameManager.gm.onlineGame)
        {
            if (player.GetComponent<PlayerClass>().personnage.nom == CharacterClass.CharacterName.Yoshiyasu)
            {
                if (!player.GetComponent<PlayerClass>().isIA)
                {
                    PlayerManager.pmscript.photonView.RPC("ActivationYoshiyasuPouvoir", PhotonTargets.All, player.GetComponent<PlayerClass>().id);
                }
                else
                {
                    player.GetComponent<IAScript>().PouvoirYoshiyasu();
                }
            }
            else
            {
                CardClass card = GameManager.gm.PiocherUneCarteAuDessus(GameManager.gm.rencontres);
                // An AI's encounter takes effect at once, while a human's card is returned so the
                // caller can show it through the encounter transition.
                if (player.GetComponent<PlayerClass>().isIA)
                {
                    card.EffetRencontre(player.GetComponent<PlayerClass>(), card.rencontreNom);
                    // Among encounter cards, only Annaibito drawn by an AI in an online game is
                    // also sent to the other clients through an RPC.
                    if (card.rencontreNom == CardClass.Rencontres.Annaibito)
                    {
                        PlayerManager.pmscript.photonView.RPC("EffetRencontre_Online", PhotonTargets.Others, player.GetComponent<PlayerClass>().id, card.id, card.rencontreNom.ToString());
                    }
                }
                return card;
            }
        }
        else
        {
            if (player.GetComponent<PlayerClass>().personnage.nom == CharacterClass.CharacterName.Yoshiyasu)
            {
                if (!player.GetComponent<PlayerClass>().isIA)
                {
                    UIManager.uim.SetYoshiyasuPanel();
                }
                else
                {
                    player.GetComponent<IAScript>().PouvoirYoshiyasu();
                }
            }
            else
            {
                CardClass card = GameManager.gm.PiocherUneCarteAuDessus(GameManager.gm.rencontres);
                if (player.GetComponent<PlayerClass>().isIA)
                {
                    card.EffetRencontre(player.GetComponent<PlayerClass>(), card.rencontreNom);
                }
                return card;
            }
        }
        return null;
    }
    //Echoppe : pioche 3 objets
    public List<CardClass> EffetEchoppe(GameObject player)
    {
        List<CardClass> cards = GameManager.gm.PiocherSouvenirsEchoppe();
        // The AI chooses which souvenirs it keeps only offline or on the master client; on other
        // clients the AI's list stays as drawn.
        if (!GameManager.gm.onlineGame || (GameManager.gm.onlineGame && PhotonNetwork.isMasterClient))
        {
            if (player.GetComponent<PlayerClass>().isIA)
            {
                cards = player.GetComponent<IAScript>().ChoisirLesObjetsEchoppe(cards);
            }
        }
        // Character panels (ZenEmon here, Sasayakko below) open only for a human player outside
        // the tutorial (isTutorial == 0), and only on that player's own client when online.
        if (player.GetComponent<PlayerClass>().personnage.nom == CharacterClass.CharacterName.ZenEmon && !player.GetComponent<PlayerClass>().isIA && PlayerPrefs.GetInt("isTutorial") == 0)
        {
            if (!GameManager.gm.onlineGame || (GameManager.gm.onlineGame && GameManager.gm.yourPlayerIdOnNetwork == player.GetComponent<PlayerClass>().id))
            {
                UIManager.uim.SetZenEmonPanel();
            }
        }
        if (player.GetComponent<PlayerClass>().personnage.nom == CharacterClass.CharacterName.Sasayakko && !player.GetComponent<PlayerClass>().isIA && PlayerPrefs.GetInt("isTutorial") == 0)
        {
            if (!GameManager.gm.onlineGame || (GameManager.gm.onlineGame && GameManager.gm.yourPlayerIdOnNetwork == player.GetComponent<PlayerClass>().id))
            {
                UIManager.uim.SetSasayakkoPanel();
            }
        }
        return cards;
    }
    //Panorama : score bonus propres à chaque station de panorama
    public void EffetPanorama(GameObject player, string nom)
    {
        // The nom parameter shadows the field; ExecuterActionStation passes the field, so the
        // panorama drawn is the one this station is named after.
        GameManager.gm.PiocherUnPanorama(player.GetComponent<PlayerClass>(), nom);
    }
    //Source Chaude : pioche une carte source chaude
    public CardClass EffetSourceChaude(GameObject player)
    {
        CardClass sourceChaude = GameManager.gm.PiocherUneCarteAuDessus(GameManager.gm.sourceschaudes);
        // A hot spring card with victory value 3 also starts the monkey animation on the inn;
        // StopFXOnStation turns it off when the station unpops.
        if (sourceChaude.valeurVictoire == 3)
        {
            ShowMonkeysOnInn(this.gameObject);
        }
        sourceChaude.EffetSourceChaude(player.GetComponent<PlayerClass>(), sourceChaude);
        return sourceChaude;
    }
    //Temple : place une offrande
    public void EffetTemple(GameObject player)
    {
        // A non-neutral player pays their current offering into the temple. A neutral player only
        // has the visit counted, and then the portraits and first-player indicator are refreshed,
        // since the count can change the ranking.
        if (!player.GetComponent<PlayerClass>().isNeutre)
        {
            PlayerManager.pmscript.AddCoinsToTemple(player.GetComponent<PlayerClass>(), player.GetComponent<PlayerClass>().currentOffrandeTemple);
        }
        else
        {
            //Place une offrande (de manière neutre) => Juste compter qu'il en ai passé par là
            player.GetComponent<PlayerClass>().offrandeTemple++;
            UIManager.uim.SetPortraitJoueur();
            GameObject firstPlayer = PlayerManager.pmscript.WhoIsFirst();
            PlayerManager.pmscript.IndicateWhoIsFirst(firstPlayer, false);
        }
    }
    //Relais : pioche 5 repas si c'est le premier à y passer (la première fois)
    public List<CardClass> EffetRelais(GameObject player)
    {
        List<CardClass> cards = new List<CardClass>();
        //Si c'est le premier qui passe alors on pioche les cartes repas
        if (occupants.Count == 1)
        {
            GameManager.gm.ResetSavedRepas();
            for (int i = 0; i <= PlayerManager.pmscript.howManyPlayers; i++)
            {
                cards.Add(GameManager.gm.PiocherUnRepas(GameManager.gm.repas));
            }
            // Online, the drawing client sends the ids of the drawn meals to the other clients
            // through an RPC, so that all of them hold the same meal cards.
            if (GameManager.gm.onlineGame && cards.Count > 0)
            {
                int[] cardsId = new int[cards.Count];
                for (int i = 0; i < cards.Count; i++)
                {
                    cardsId[i] = cards[i].id;
                }
                GameManager.gm.photonView.RPC("UpdateRepasCards", PhotonTargets.Others, cardsId);
            }
        }
        //Lancers les transitions caméra pour les relais
        if (!GameManager.gm.onlineGame
            || (GameManager.gm.onlineGame && player.GetComponent<PlayerClass>().id == GameManager.gm.yourPlayerIdOnNetwork)
            || (GameManager.gm.onlineGame && player.GetComponent<PlayerClass>().isNeutre && player.GetComponent<PlayerClass>().online_id == GameManager.gm.yourPlayerIdOnNetwork && !PlayerManager.pmscript.WhoIsFirstTwoPlayers().GetComponent<PlayerClass>().isIA))
        {
            StartCoroutine(CameraNewControlsScript.ccs.LaunchRelaisTransition());
        }
        // Kinko's panel opens offline, or online on that player's own client, after the camera
        // transition has started.
        if (player.GetComponent<PlayerClass>().personnage.nom == CharacterClass.CharacterName.Kinko)
        {
            if (!GameManager.gm.onlineGame || (GameManager.gm.onlineGame && GameManager.gm.yourPlayerIdOnNetwork == player.GetComponent<PlayerClass>().id))
            {
                UIManager.uim.SetKinkoPanel();
            }
        }
        return cards;
    }

    //Animations des stations
    public void LaunchAnimPopStation()
    {
        if (!isPopped)
        {
            isPopped = true;
            LaunchFXOnStation();
        }
        else
        {
            isPopped = false;
            StopFXOnStation();
        }
    }

    //Animations des particules au sol
    public void LaunchFXOnStation() 
    {
        //Décors -> Animation et particules
        Transform[] parentComponents = transform.FindChild("Decors").GetComponentsInChildren<Transform>();

        foreach (Transform child in parentComponents)
        {
            if (child.GetComponent<ParticleSystem>())
            {
                child.GetComponent<ParticleSystem>().Play();
            }
            if (child.name == "bambooset" && child.GetComponent<Animator>())
            {
                child.GetComponent<Animator>().SetBool("isPopping", true);
            }
            if (child.GetComponent<MeshFilter>() && child.gameObject.name == "fx_grass")
            {
                //on arrête la coroutine qui permet de revenier au bout de 5 secondes à sa couleur
                StopCoroutine("ToSetGrassColor");
                needToSetGrassColor = true;
                StartCoroutine("ToSetGrassColor", 7.0f);
            }
        }

        //Bâtiment -> Animation et particules
        parentComponents = transform.FindChild("Batiment").GetComponentsInChildren<Transform>();

        foreach (Transform child in parentComponents)
        {
            // A building part with a child named "Cochons" animates that child with popCochons
            // instead of using its own popBuilding, even if it has an Animator of its own.
            if (child.FindChild("Cochons"))
            {
                child.FindChild("Cochons").GetComponent<Animator>().SetBool("popCochons", true);
            }
            else if (child.GetComponent<Animator>())
            {
                child.GetComponent<Animator>().SetBool("popBuilding", true);
            }
        }
    }
    /// <summary>
    /// Mirrors LaunchFXOnStation: particles stop and animator flags go false. The grass fade is
    /// restarted for 5.0 seconds so Update brings the scenery alpha back toward 1 while isPopped is
    /// false.
    /// </summary>
    public void StopFXOnStation()
    {
        //Decors
        Transform[] parentComponents = transform.FindChild("Decors").GetComponentsInChildren<Transform>();

        foreach (Transform child in parentComponents)
        {
            if (child.GetComponent<ParticleSystem>())
            {
                child.GetComponent<ParticleSystem>().Stop();
            }
            if (child.name == "bambooset" && child.GetComponent<Animator>())
            {
                child.GetComponent<Animator>().SetBool("isPopping", false);
            }
            if (child.GetComponent<MeshFilter>() && child.gameObject.name == "fx_grass")
            {
                //on laisse la coroutine qui permet de revenier au bout de 5 secondes à sa couleur
                StopCoroutine("ToSetGrassColor");
                needToSetGrassColor = true;
                StartCoroutine("ToSetGrassColor", 5.0f);
            }
        }

        //Bâtiment
        parentComponents = transform.FindChild("Batiment").GetComponentsInChildren<Transform>();

        foreach (Transform child in parentComponents)
        {
            if (child.FindChild("Cochons"))
            {
                child.FindChild("Cochons").GetComponent<Animator>().SetBool("popCochons", false);
            }
            else if (child.GetComponent<Animator>())
            {
                child.GetComponent<Animator>().SetBool("popBuilding", false);
            }
        }
        //Particle du batiment quand c'est la source chaude
        if (type == Stations.SourceChaude)
        {
            HideMonkeysOnInn(this.gameObject);
        }
    }

    public void ShowMonkeysOnInn(GameObject station)
    {
        Transform batiment = station.transform.FindChild("Batiment/bat_sourceChaude");
        batiment.GetComponent<Animator>().SetBool("isSinge", true);
    }

    public void HideMonkeysOnInn(GameObject station)
    {
        Transform batiment = station.transform.FindChild("Batiment/bat_sourceChaude");
        // The flag is cleared only if it is set, which leaves the Animator alone when no monkey
        // card was drawn.
        if (batiment.GetComponent<Animator>().GetBool("isSinge"))
        {
            batiment.GetComponent<Animator>().SetBool("isSinge", false);
        }
    }

    //Colorie d'alpha à blanc, ou blanc à alpha, les vertex colors d'un mesh
    void SetAlphaVertices(GameObject g, int value, float speed)
    {

        // Objects tagged IgnoreAlphaModification keep their vertex colors. Meshes with no vertices
        // or no vertex colors are skipped, which also avoids indexing an empty colors array.
        if (!g.CompareTag("IgnoreAlphaModification"))
        {
            if (g.GetComponent<MeshFilter>())
            {
                mesh = g.GetComponent<MeshFilter>().mesh;
                verticesLength = mesh.vertices.Length;
                colors = mesh.colors;

                if (verticesLength > 0 && colors.Length > 0)
                {
                    for (int j = 0; j < verticesLength; j++)
                    {
                        // Only alpha moves, toward value (0 or 1) by a fraction speed * deltaTime
                        // each call. Example: speed 2 and deltaTime 0.02 give 0.04, so alpha 1
                        // becomes 0.96 when fading to 0.
                        colors[j] = Color.Lerp(colors[j], new Color(colors[j].r, colors[j].g, colors[j].b, value), speed * Time.deltaTime);
                    }
                    // Mesh.colors returns a copy, so the edited array must be assigned back for
                    // the change to show.
                    mesh.colors = colors;
                }
            }
        }
    }

    //Active le boolean du batiment pour le colorer
    void ColorIt(GameObject g, int value)
    {
        // The value argument is not read; the method only sets isPainted on animated building
        // parts that are not excluded by the IgnoreAlphaModification tag.
        if (!g.CompareTag("IgnoreAlphaModification"))
        {
            if (g.GetComponent<Animator>())
            {
                g.GetComponent<Animator>().SetBool("isPainted", true);
            }
        }
    }

    public void ColorStation()
    {
        parentComponents = transform.FindChild("Batiment").GetComponentsInChildren<Transform>();

        for (int i = 0; i < parentComponents.Length; i++)
        {
            // Only parts tagged "Station" are painted and only parts tagged "Particles" start
            // emitting. Each is changed only if it is not already in that state, so repeated calls
            // do nothing more.
            if (parentComponents[i].CompareTag("Station"))
            {
                an_child = parentComponents[i].GetComponent<Animator>();
                if (an_child && an_child.GetBool("isPainted") == false)
                {
                    an_child.SetBool("isPainted", true);
                }
            }
            else if (parentComponents[i].CompareTag("Particles"))
            {
                ps_child = parentComponents[i].GetComponent<ParticleSystem>();
                if (ps_child && ps_child.isStopped == true)
                {
                    ps_child.Play();
                }
            }
        }
    }

    public void UnColorStation()
    {
        parentComponents = transform.FindChild("Batiment").GetComponentsInChildren<Transform>();

        // Unlike ColorStation this ignores tags and clears every animator and stops every particle
        // system under Batiment.
        foreach (Transform child in parentComponents)
        {
            if (child.GetComponent<Animator>() && child.GetComponent<Animator>().GetBool("isPainted") == true)
            {
                child.GetComponent<Animator>().SetBool("isPainted", false);
            }
            if (child.GetComponent<ParticleSystem>() && child.GetComponent<ParticleSystem>().isPlaying == true)
            {
                child.GetComponent<ParticleSystem>().Stop();
            }
        }
    }

    /// <summary>
    /// Clears needToSetColor after the given delay, in the same way that ToSetGrassColor clears the
    /// grass flag.
    /// </summary>
    public IEnumerator ToSetColor(float time)
    {
        yield return new WaitForSeconds(time);
        needToSetColor = false;
    }

    public IEnumerator ToSetGrassColor(float time)
    {
        yield return new WaitForSeconds(time);
        needToSetGrassColor = false;
    }

    public void LaunchStartAudio()
    {
        //On arrête l'ambiance de plateau quand on entre sur une station
        if (type != Stations.Ferme && type != Stations.SourceChaude)
        {
            GameManager.gm.StopAmbianceGeneraleSound();
        }
        Transform aM = GameManager.gm.audioManager.transform;
        if (audioStartEnterStation != null)
        {
            // The entry sound plays as a one-shot on the audio manager's "Sfx/Start_Station"
            // source, so it does not cut a sound already playing there.
            aM.FindChild("Sfx/Start_Station").gameObject.GetComponent<AudioSource>().PlayOneShot(audioStartEnterStation, 1.0f);
        }
        if (audioAmbianceStation)
        {
            audioAmbianceStation.GetComponent<AudioSource>().Play();
            if (audioAmbianceStation.GetComponent<AmbianceRandomFXScript>())
            {
                // The random ambiance component's isPlaying is set to false while the station's
                // ambiance plays, and StopAudioStation sets it back to true.
                audioAmbianceStation.GetComponent<AmbianceRandomFXScript>().isPlaying = false;
            }
        }
    }

    public void StopAudioStation()
    {
        if (audioAmbianceStation)
        {
            audioAmbianceStation.GetComponent<AudioSource>().Stop();
            if (audioAmbianceStation.GetComponent<AmbianceRandomFXScript>())
            {
                audioAmbianceStation.GetComponent<AmbianceRandomFXScript>().isPlaying = true;
            }
        }
    }
} //StationClass
