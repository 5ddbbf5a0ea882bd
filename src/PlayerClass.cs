/*
 * Represents one player on the board: score, coins, collection, current station, and the walk of
 * its mesh between stations. Update calls MovePlayer every frame while isMoving is set. Once the
 * player is within 0.2 units of targetToMove, MovePlayer runs the arrival steps. For AI players
 * these start IAPlayerArrivedAtStation, which plays the station effect, ends the AI turn and hands
 * the camera to the next human player. StationsBeforeThisStation and SetNavMeshGoal prepare the
 * route, and several steps are mirrored online through PlayerManager's Photon view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PlayerClass : MonoBehaviour
{

	public int id;
	public int online_id;
	public CharacterClass personnage;
	public GameObject mesh;
	public Color couleur;
	public int piece;

	[HideInInspector]
	public int pointDeVictoireCollection;
	[HideInInspector]
	public int pointDeVictoireNonCollection;
	[HideInInspector]
	public int offrandeTemple;
	[HideInInspector]
	public int currentOffrandeTemple;
	[HideInInspector]
	public int classementPlayerTemple;
	[HideInInspector]
	public int pointWinWithTemple;
	[HideInInspector]
	public int pointsTempleAtEOG;

	public int ordre;
	[HideInInspector]
	public int ordreRelais;

	//cartes en dur///
	public int niveauPanoramaRiziere;
	public int niveauPanoramaMontagne;
	public int niveauPanoramaMer;
	[HideInInspector]
	public int howmanySourcesChaudes;
	[HideInInspector]
	public int howmanySouvenirs;
	[HideInInspector]
	public int howmanyRencontres;
	[HideInInspector]
	public int howmanyCoinRepas;

	public int idStationOccupied;
	[HideInInspector]
	public int classementfinal;
	public List<CardClass> collection;
	public GameObject stationActuelle;
	public bool isFirst;
	public bool isLastArrived;
	public bool isNeutre;
	public bool isIA;

	[HideInInspector]
	public GameObject targetToMove;
	public bool isMoving;
	public float speedMove;

	public List<Vector3> pathToWalk;

	public UnityEngine.NavMeshAgent agent;

	public Sprite coinSprite;
	public Sprite templeSprite;
	public GameObject feedbackParticles;

	[HideInInspector]
	public int ind_nourriture;
	[HideInInspector]
	public int ind_culture;
	[HideInInspector]
	public int ind_accessoire;
	[HideInInspector]
	public int ind_vetement;

	ParticleSystem pGrass;


	/// <summary>
	/// The total score is the collection and non-collection parts added together. Setting it
	/// changes only the non-collection part, so with 5 collection points, setting 12 stores 7
	/// non-collection points.
	/// </summary>
	[SerializeField]
	public int pointDeVictoire
	{
		get
		{
			return pointDeVictoireCollection + pointDeVictoireNonCollection;
		}
		set
		{
			pointDeVictoireNonCollection = value - pointDeVictoireCollection;
		}
	}

    public IAScript iaScript;

	void Start()
	{
        // Start enables the NavMeshAgent only when the game is not online.
        if (!GameManager.gm.onlineGame)
            agent.enabled = true;
		iaScript = GetComponent<IAScript> ();
		// The player object needs a PopupGrass child with a ParticleSystem, which the movement and
		// trigger code plays and stops.
		pGrass = transform.FindChild("PopupGrass").GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if(isMoving)
        {
            MovePlayer();
        }

		ManageAgentSpeed ();
    }

	public void DestroyPlayer()
	{
		// The scale tween is found by this object's name. Both the player and its matching
		// "_Infos" object get their scale reset to 1 before the player is destroyed.
		iTween.StopByName ("ScaleTween" + name);
		transform.localScale = new Vector3 (1, 1, 1);
		GameObject playerInfo = GameObject.Find(name + "_Infos");
		if (playerInfo) {
			playerInfo.transform.localScale = new Vector3 (1, 1, 1);
		}

		Destroy(this.gameObject);
	}

    public void MovePlayer()
    {
        float distToTarget = Vector3.Distance(transform.position, targetToMove.transform.position);
        Animator anim = mesh.GetComponent<Animator>();
        StationClass s = stationActuelle.GetComponent<StationClass>();


        // Beyond 0.2 units the player counts as walking; this method does not move the player
        // itself.
        if(distToTarget > 0.2f)
        {
			PlayerManager.pmscript.anyPlayerIsWalking = true;
            if (anim.GetBool("towalk") == false)
            {
                anim.SetBool("towalk", true);
            }
			if (!pGrass.IsAlive()) {
				pGrass.Play();
			}
        }else
        {
			PlayerManager.pmscript.anyPlayerIsWalking = false;
            // The arrival block runs only on the frame the walk animation switches off. After it,
            // isMoving is false, so Update stops calling this method.
            if(anim.GetBool("towalk") == true)
            {
                anim.SetBool("towalk", false);
                anim.SetTrigger("WinPose");
                GetComponent<AudioSource>().Stop();
                GetComponent<ShuffleFXAmbScript>().StopAllCoroutines();
                GetComponent<ShuffleFXAmbScript>().isPlaying = true;
                GetComponent<ShuffleFXAmbScript>().ResetPlaylist();
                GameObject feedback = Instantiate(feedbackParticles, transform.position, feedbackParticles.transform.rotation) as GameObject;

                    if (gameObject == UIManager.uim.currentPlayer)
                    {
                        feedback.GetComponent<RandomSoundScript>().PlaySound();
                    }

                isMoving = false;

				if (pGrass.isPlaying) {
					pGrass.Stop ();
				}

                iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0, 200, 0), "time", .5f));

				// The place slot is chosen by the station's occupant count, so a station with 2
				// occupants paints Emplacement/Place2.
				if (stationActuelle.transform.FindChild("Emplacement/Place"+ stationActuelle.GetComponent<StationClass>().occupants.Count ).GetComponent<Animator>())
                {
					stationActuelle.transform.FindChild("Emplacement/Place" + stationActuelle.GetComponent<StationClass>().occupants.Count).GetComponent<Animator>().SetBool("isPainted", true);
                }

                if (isIA)
                {
                    if (GameManager.gm.onlineGame)
                    {
                        // Online, only the master client runs the AI arrival sequence and tells
                        // the others by RPC. Every client still plays the station pop animation
                        // and closes the action panel.
                        if (PhotonNetwork.isMasterClient)
                        {
                            StartCoroutine(IAPlayerArrivedAtStation());
                            PlayerManager.pmscript.photonView.RPC("IAPlayerArrivedAtStation_ForClients", PhotonTargets.Others);
                        }

                        if (s.isPopped)
                        {
                            s.LaunchAnimPopStation();
                        }
                        UIManager.uim.CloseActionPanel();
                    }
                    else {
                        StartCoroutine(IAPlayerArrivedAtStation());
                    }
                }
                else {

					// An online neutral human player asks the master client to end the turn. In
					// every other human case, the station's popped state and effects are cleared.
					if ((GameManager.gm.onlineGame && isNeutre))
                    {
						GameManager.gm.photonView.RPC("SendFinDeTourToPlayers", PhotonTargets.MasterClient);
                        if (s.isPopped)
                        {
                            s.LaunchAnimPopStation();
                        }
                    }
                    else {
                        s.isPopped = false;
                        s.StopFXOnStation();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the stations whose id lies after idStationOccupied and up to the chosen one, in
    /// PlateauManager's list order, and rebuilds pathToWalk from their Emplacement positions. With
    /// 3 occupied and a target of 6 it returns stations 4, 5 and 6. A target at or before the
    /// occupied station gives an empty list and path.
    /// </summary>
    public List<GameObject> StationsBeforeThisStation(GameObject station)
    {
        List<GameObject> toPath = new List<GameObject>();
        StationClass stationSelected = station.GetComponent<StationClass>();

        pathToWalk.Clear();
        pathToWalk.TrimExcess();

        foreach (GameObject st in PlateauManager.pm.stations)
        {
            StationClass s = st.GetComponent<StationClass>();

            if (s.id <= stationSelected.id && s.id > idStationOccupied)
            {
                toPath.Add(st);
                pathToWalk.Add(st.transform.FindChild("Emplacement").position);
            }
        }
			
        return toPath;
    }

    public void SetNavMeshGoal(GameObject goal)
    {
        agent.destination = goal.transform.position;
    }

    public void ShowPointCoinEffects(bool popCoin, bool popPoint)
    {
		StationClass s = stationActuelle.GetComponent<StationClass> ();
        if (popPoint || popCoin)
        {
            if (popPoint) {
                // Point and coin feedback prefabs appear one unit below the IconJoueur child.
                // Online, the same feedback is triggered on the other clients by this player's id.
                Instantiate(iaScript.feedbackPoint, transform.FindChild("IconJoueur").transform.position - (new Vector3(0, 1.0f, 0)), Quaternion.identity);
                if (GameManager.gm.onlineGame)
                {
                    PlayerManager.pmscript.photonView.RPC("PopFeedbackPoint", PhotonTargets.Others, id);
                }
            }
            if(popCoin){
                Instantiate(iaScript.feedbackCoin, transform.FindChild("IconJoueur").transform.position - (new Vector3(0, 1.0f, 0)), Quaternion.identity);
                if (GameManager.gm.onlineGame)
                {
                    PlayerManager.pmscript.photonView.RPC("PopFeedbackCoin", PhotonTargets.Others, id);
                }
            }
        }
    }

	void OnTriggerEnter(Collider other) {
		if (pGrass) {
			// Grass particles stop inside a Station-tagged collider and start again on leaving it.
			// The null check skips this while pGrass is unassigned.
			if (other.CompareTag ("Station")) {
				if (pGrass.isPlaying) {
					pGrass.Stop ();
				}
			}
		}
	}

	void OnTriggerExit(Collider other) {
		if (pGrass) {
			if (other.CompareTag ("Station")) {
				pGrass.Play ();
			}  
		}
	}

    /// <summary>
    /// Steps for an AI player reaching its station: one second, then the station effect, two more
    /// seconds, then the AI turn ends. Offline and without skipAnimAI, the camera zooms in for it
    /// and back out. WaitForSeconds uses scaled time, so Time.timeScale changes these waits.
    /// </summary>
    public IEnumerator IAPlayerArrivedAtStation()
    {
		if (!GameManager.gm.onlineGame) {
			if (!PlayerManager.pmscript.skipAnimAI) {
				CameraNewControlsScript.ccs.ZoomAuto ();
			}
		}
		yield return new WaitForSeconds(1.0f);
        iaScript.LancerEffetStationUneFoisArriver();

        yield return new WaitForSeconds(2.0f);
		if (!GameManager.gm.onlineGame) {
			if (!PlayerManager.pmscript.skipAnimAI) {
				CameraNewControlsScript.ccs.BackToNormalZoom ();
			}
		}
		iaScript.FinDuTourIA();

        GameObject nextplayer = PlayerManager.pmscript.WhoIsFirst();
        PlayerManager.pmscript.IndicateWhoIsFirst(nextplayer, false);

        // When the next first player is human, the time scale goes back to 1 and the camera moves
        // to that player's station.
        if (!nextplayer.GetComponent<PlayerClass>().isIA)
        {
            Time.timeScale = 1;
            CameraNewControlsScript.ccs.MoveCameraToStation(nextplayer.GetComponent<PlayerClass>().stationActuelle);
        }
    }

	/// <summary>
	/// The agent walks at 6 while the skinned mesh is visible to any camera and at 8 otherwise. The
	/// Satsuki renderer is checked second, so if both paths exist, its visibility decides the
	/// speed.
	/// </summary>
	private void ManageAgentSpeed() {
		if (mesh && agent.enabled) {
			tRenderer       = mesh.transform.FindChild("MESH/MESHRENDERER");
			tSatsukiRenderer = mesh.transform.FindChild("SATSUKI/MESH/MESHRENDERER");
			if (tRenderer) {				
				if (tRenderer.GetComponent<SkinnedMeshRenderer> ().isVisible) {
					agent.speed = 6.0f;
				} else {
					agent.speed = 8.0f;
				}
			}
			if (tSatsukiRenderer) {				
				if (tSatsukiRenderer.GetComponent<SkinnedMeshRenderer> ().isVisible) {
					agent.speed = 6.0f;
				} else {
					agent.speed = 8.0f;
				}
			}
		}
	}

    Transform tRenderer;
	Transform tSatsukiRenderer;
}
