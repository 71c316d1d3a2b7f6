using System;
using System.Collections.Generic;
using BountyStars.UserModel;
using UnityEngine;

namespace CrewSelect
{
    /// <summary>
    /// The crew select screen. When it starts it makes a card for each of the user's crew (on the
    /// crew tab, CrewPanel) and each of the user's ships (on the ships tab, ShipPanel). Tapping a
    /// card puts it in the team, TeamSize crew and TeamSize ships; a card in the team is
    /// highlighted and takes no more taps. A full team lights the Go (Next) button.
    /// </summary>
    public class CrewSelectScene : MonoBehaviour
    {
        public event Action OnSceneStart;
        public event Action OnCrewFull;
        public event Action OnShipsFull;

        public tk2dUIItem NextButton;
        public tk2dUIItem CrewStateButton;
        public tk2dUIItem ShipStateButton;
        public GameObject CrewPanel;
        public GameObject ShipPanel;
        public int TeamSize;

        private readonly Dictionary<string, Texture2D> _iconCache = new Dictionary<string, Texture2D>();
        private readonly List<CrewSelectSmall> _crewCards = new List<CrewSelectSmall>();
        private readonly List<tk2dUIItem> _shipCards = new List<tk2dUIItem>();
        private readonly List<CrewMember> _selectedCrew = new List<CrewMember>();
        private readonly List<Ship> _selectedShips = new List<Ship>();

        private void Start()
        {
            CrewStateButton.OnClick += ShowCrewState;
            ShipStateButton.OnClick += ShowShipState;

            var crewCardPrefab = Resources.Load("CrewSelect/CrewSelectSmall") as GameObject;
            foreach (CrewMember crewMember in User.Instance.GetAllCrew())
            {
                CrewSelectSmall card = Instantiate(crewCardPrefab).GetComponent<CrewSelectSmall>();
                card.transform.parent = CrewPanel.transform;
                card.SetPlayerOwnership(true);
                card.Init(crewMember, false, false, false, _iconCache);
                card.Glow.enabled = false;
                card.GetComponent<tk2dUIItem>().OnClick += () => SelectCrew(card);
                _crewCards.Add(card);
            }

            var shipCardPrefab = Resources.Load("CrewSelect/ShipSelectSmall") as GameObject;
            foreach (Ship ship in User.Instance.GetAllShips())
            {
                tk2dUIItem card = Instantiate(shipCardPrefab).GetComponent<tk2dUIItem>();
                card.transform.parent = ShipPanel.transform;
                card.GetComponent<tk2dSprite>().SetSprite("ship_select_frame");
                card.OnClick += () => SelectShip(card, ship);
                _shipCards.Add(card);
            }

            ShowCrewState();

            if (OnSceneStart != null)
            {
                OnSceneStart();
            }
        }

        public void HighlightGoButton(bool isHighlighted)
        {
            NextButton.GetComponent<tk2dSprite>().SetSprite(isHighlighted ? "button_go_highlight" : "button_go");
        }

        /// <summary>
        /// The first of the user's crew not in the team; null when all are in it.
        /// </summary>
        public CMS.CrewMemberDefinition Tutorial_GetFirstUnselectedCrewMember()
        {
            foreach (CrewSelectSmall card in _crewCards)
            {
                if (!_selectedCrew.Contains(card.GetCrewMember()))
                {
                    return card.GetCrewMember().CMSDef;
                }
            }
            return null;
        }

        /// <summary>
        /// The crew cards not in the team glow until they are picked.
        /// </summary>
        public void Tutorial_StartGlow()
        {
            foreach (CrewSelectSmall card in _crewCards)
            {
                card.Glow.enabled = !_selectedCrew.Contains(card.GetCrewMember());
            }
        }

        /// <summary>
        /// The ship cards not in the team glow until they are picked.
        /// </summary>
        public void Tutorial_StartShipGlow()
        {
            foreach (tk2dUIItem card in _shipCards)
            {
                if (card.GetComponent<Collider>().enabled)
                {
                    card.GetComponent<tk2dSprite>().SetSprite("ship_select_frame_glow");
                }
            }
        }

        private void ShowCrewState()
        {
            CrewPanel.SetActive(true);
            ShipPanel.SetActive(false);
        }

        private void ShowShipState()
        {
            CrewPanel.SetActive(false);
            ShipPanel.SetActive(true);
        }

        private void SelectCrew(CrewSelectSmall card)
        {
            if (_selectedCrew.Count == TeamSize)
            {
                return;
            }

            _selectedCrew.Add(card.GetCrewMember());
            card.SetHighlighted(true);
            card.SetCollisionActive(false);
            card.Glow.enabled = false;

            if (_selectedCrew.Count == TeamSize)
            {
                if (OnCrewFull != null)
                {
                    OnCrewFull();
                }
                CheckTeamFull();
            }
        }

        private void SelectShip(tk2dUIItem card, Ship ship)
        {
            if (_selectedShips.Count == TeamSize)
            {
                return;
            }

            _selectedShips.Add(ship);
            card.GetComponent<tk2dSprite>().SetSprite("ship_select_frame_highlight");
            card.GetComponent<Collider>().enabled = false;

            if (_selectedShips.Count == TeamSize)
            {
                if (OnShipsFull != null)
                {
                    OnShipsFull();
                }
                CheckTeamFull();
            }
        }

        private void CheckTeamFull()
        {
            if (_selectedCrew.Count == TeamSize && _selectedShips.Count == TeamSize)
            {
                HighlightGoButton(true);
            }
        }
    }
}
