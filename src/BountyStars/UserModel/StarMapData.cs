/*
 * Holds a star map as a graph: nodes keyed by id, zones, and the ids of the start and bounty
 * nodes. Init or ParseResponse builds the graph and then stores each node's hop count to the
 * bounty node, found with a breadth-first search. ToRequest turns the graph back into request form
 * and puts the start node first, so ParseResponse can read it from Map[0]. Clue placement,
 * moving-point checks and the distance helpers all walk the graph through BFSDistance. They share
 * the per-node DistanceToBounty and MinimumDistanceToClueNode values, so these must be filled in
 * before clues are placed.
 */
using System;
using System.Collections.Generic;
using BountyStars.Api.State.Bounties;
using BountyStars.Api.State.Bounties.Requests;
using BountyStars.Api.State.Bounties.Responses;
using CMS;
using CMS.Events;
using CMS.Shop;
using Rennelor;
using UnityEngine;
using Random = UnityEngine.Random;
using EventType = CMS.Events.EventType;

namespace BountyStars.UserModel {
    /// <summary>
    /// Owns the node dictionary and zone array. The node objects are handed out by GetNode and
    /// GetGridNodes and are changed in place by clue placement, visibility and moving-point
    /// methods.
    /// </summary>
    public class StarMapData {
        /// <summary>
        /// Id of the node the bounty sits on; every DistanceToBounty is counted from it.
        /// </summary>
        private int _bountyId;
        /// <summary>
        /// Id of the player's starting node. Serialization puts it first, and the moving-point
        /// checks use it as the ship position.
        /// </summary>
        private int _startId;
        /// <summary>
        /// Node id to node. Every id in any node's Connections must be a key here, because
        /// BFSDistance looks neighbours up with the indexer and throws on a missing key.
        /// </summary>
        private Dictionary<int, StarMapNode> _gridNodes = null;
        private StarMapZone[] _gridZones;
        private bool _initialised = false;

        public void Reset() {
            _gridNodes = null;
            _gridZones = null;
            _initialised = false;
        }

        /// <summary>
        /// Later entries in newPoints with the same Id replace earlier ones. DistanceToBounty is
        /// computed only after all nodes are stored, because the search needs every neighbour to be
        /// present.
        /// </summary>
        public void Init(int bountyNodeId, int startNodeId, StarMapNode[] newPoints, StarMapZone[] newZones) {
            _initialised = true;
            _bountyId = bountyNodeId;
            _startId = startNodeId;
            _gridNodes = new Dictionary<int, StarMapNode>();
            for (int i = 0, count = newPoints.Length; i < count; i++) {
                var node = newPoints[i];
                _gridNodes[node.Id] = node;
            }
            _gridZones = newZones;
            CalculateDistancesToBounty();
        }

        /// <summary>
        /// CalculateDistanceToClueNodes refreshes the clue distances and returns how many clue
        /// nodes exist already. Only the missing ones up to two are added from the start node. For
        /// example, 0 existing gives 2 additions, 1 gives 1, and 3 gives none. Each AddClueNode
        /// call updates the distances, so the second clue is spaced from the first.
        /// </summary>
        public void AddInitialClueNodes(BountyCrime crime) {
            for (int i = CalculateDistanceToClueNodes(); i < 2; i++) {
                AddClueNode(crime, _startId);
            }
        }

        /// <summary>
        /// Positions are multiplied by 100 and rounded to ints, and ParseResponse divides by 100,
        /// so a round trip keeps two decimals: 1.234 becomes 123 and then 1.23.
        /// </summary>
        public NodeRequest GetNodeRequest(StarMapNode node) {
            return new NodeRequest {
                NodeId = node.Id,
                LinkedNodes = new List<int>(node.Connections),
                Name = node.Name,
                ScenarioType = Utils.ConvertEnumValue<EventType, ScenarioType>(node.EventType),
                X = Mathf.RoundToInt(node.VisualPosition.x * 100),
                Y = Mathf.RoundToInt(node.VisualPosition.y * 100),
                Complete = node.HasVisited
            };
        }

        public NodeMapRequest ToRequest() {
            var request = new NodeMapRequest {
                BountyLocationNodeId = _bountyId,
                Map = new List<NodeRequest>(),
                Shops = new List<ShopNodeRequest>(),
                Zones = new List<ZoneRequest>(),
                PointsOfInterest = new List<PointOfInterestRequest>(),
                Clues = new List<ClueRequest>()
            };
            foreach (var node in _gridNodes.Values) {
                var nodeRequest = GetNodeRequest(node);
                if (node.Id == _startId) {
                    // The start node must be at index 0, because ParseResponse takes
                    // data.Map[0].NodeId as the start id.
                    request.Map.Insert(0, nodeRequest);
                    nodeRequest.Complete = true;
                }
                else {
                    request.Map.Add(nodeRequest);
                }
                // A shop is only sent when both its id and its resolved definition are set. A shop
                // type that ParseResponse failed to resolve is therefore dropped.
                if (node.ShopId != null && node.ShopDefinition != null) {
                    request.Shops.Add(new ShopNodeRequest {
                        NodeId = node.Id,
                        ShopType = node.ShopId,
                        ScenarioId = node.ShopEventId,
                        Discount = Utils.ConvertEnumValue(node.Discount, ShopNodeDiscount.None)
                    });
                }
                if (node.PointOfInterest != null && node.Theme != null) {
                    request.PointsOfInterest.Add(new PointOfInterestRequest {
                        NodeId = node.Id,
                        PointOfInterestType = node.PointOfInterest.Id,
                        ThemeId = node.Theme != null ? node.Theme.Id : null,
                        TurnsUntilNextMove = node.MPoiNumTurnsUntilNextMove
                    });
                }
                if (node.ClueNode != null) {
                    request.Clues.Add(new ClueRequest {
                        NodeId = node.Id,
                        ClueId = node.ClueNode.Id
                    });
                }
            }
            for (int i = 0, count = _gridZones.Length; i < count; i++) {
                var zone = _gridZones[i];
                var nodeIds = new List<int>();
                var themeIds = new List<string>();
                foreach (var zoneNode in zone.Nodes) {
                    nodeIds.Add(zoneNode.Id);
                    themeIds.Add(zoneNode.Theme.Id);
                }
                request.Zones.Add(new ZoneRequest {
                    NodeIds = nodeIds,
                    ZoneType = zone.Zone.Id,
                    ThemeIds = themeIds
                });
            }
            return request;
        }

        /// <summary>
        /// Rebuilds the map from a response in a fixed order: nodes, shops, points of interest,
        /// clues, then zones. Zones run last, so a zone theme replaces a clue's tag theme on the
        /// same node. data.Map must be non-empty. A duplicate NodeId makes Dictionary.Add throw.
        /// Any id that is missing from the map or the CMS tables throws through the indexers.
        /// </summary>
        public void ParseResponse(NodeMapResponse data, Sector sector) {
            var cmsData = MainController.Instance.CMSData;
            _bountyId = data.BountyLocation;
            _startId = data.Map[0].NodeId;
            _gridNodes = new Dictionary<int, StarMapNode>();
            foreach (var point in data.Map) {
                _gridNodes.Add(point.NodeId, new StarMapNode {
                    Id = point.NodeId,
                    Connections = new HashSet<int>(point.LinkedNodes),
                    VisualPosition = new Vector2(point.X / 100f, point.Y / 100f),
                    Name = point.Name,
                    EventType = Utils.ConvertEnumValue<ScenarioType, EventType>(point.ScenarioType),
                    HasVisited = point.Complete,
                });
                // sector pre-battle discussion navigated away from 
                if (point.Complete) {
                    if (point.ScenarioType == ScenarioType.None || point.ScenarioType == ScenarioType.ShipBattle) {
                        // painful until server sends over navigated-away from battle node
                        // just assume we went away from a battle node here
                        _gridNodes[point.NodeId].EventType = EventType.NeutralFlavour;
                    }
                }
            }
            // An unknown shop type is logged and skipped, and the node stays without a shop.
            foreach (var shopNode in data.Shops) {
                var node = _gridNodes[shopNode.NodeId];
                var shopType = shopNode.ShopType;
                if (cmsData.EventShopData.ContainsKey(shopType)) {
                    node.ShopId = shopType;
                    node.ShopEventId = shopNode.ScenarioId;
                    node.ShopDefinition = cmsData.EventShopData[shopType];
                    node.Discount = Utils.ConvertEnumValue(shopNode.Discount, ShopDiscount.None);
                }
                else {
                    Debug.LogErrorFormat("Unabled to find shop with id '{0}'", shopType);
                }
            }
            foreach (var pointOfInterest in data.PointsOfInterest) {
                var node = _gridNodes[pointOfInterest.NodeId];
                node.PointOfInterest = cmsData.PointsOfInterestData[pointOfInterest.PointOfInterestType];
                // The turn counter is only taken for moving points. For others it stays 0.
                if (node.PointOfInterest.IsMoving) {
                    node.MPoiNumTurnsUntilNextMove = pointOfInterest.TurnsUntilNextMove;
                }
                if (!string.IsNullOrEmpty(pointOfInterest.ThemeId)) {
                    node.Theme = cmsData.ThemesData[pointOfInterest.ThemeId];
                }
            }
            // Clues is the only list checked for null. Shops, PointsOfInterest and Zones are
            // iterated directly.
            if (data.Clues != null) {
                foreach (var clue in data.Clues) {
                    var node = _gridNodes[clue.NodeId];
                    node.ClueNode = cmsData.ClueNodesData[clue.ClueId];
                    node.Theme = node.ClueNode.Tag;
                }
            }
            var zones = new List<StarMapZone>();
            foreach (var zoneResponse in data.Zones) {
                // NodeIds and ThemeIds are parallel lists. A zone whose counts differ, or whose
                // ThemeIds is null, is skipped entirely, and its nodes keep no zone.
                if (zoneResponse.ThemeIds == null || zoneResponse.NodeIds.Count != zoneResponse.ThemeIds.Count) {
                    Debug.LogError("Node id count not equal to zone response count, zone not parsed");
                    continue;
                }
                var zone = cmsData.ZonesData[zoneResponse.ZoneType];
                var zonedNodes = new List<StarMapNode>();
                for (int i = 0, count = zoneResponse.NodeIds.Count; i < count; i++) {
                    var nodeId = zoneResponse.NodeIds[i];
                    var themeId = zoneResponse.ThemeIds[i];
                    var node = _gridNodes[nodeId];
                    node.Zone = zone;
                    node.Theme = cmsData.ThemesData[themeId];
                    zonedNodes.Add(node);
                }
                zones.Add(new StarMapZone(zonedNodes.ToArray(), zone));
            }
            _gridZones = zones.ToArray();

            // HasSeen is not part of the response, so it is rebuilt by revealing around each
            // visited node with the sector's visibility radius.
            foreach (var nodeData in _gridNodes.Values) {
                if (nodeData.HasVisited) {
                    SetNodeVisibility(nodeData.Id, sector.Visibility);
                }
            }
            // Both distance passes run only after the whole graph and its clue nodes exist.
            // AddClueNode depends on these values.
            CalculateDistancesToBounty();
            CalculateDistanceToClueNodes();
        }

        public int GetStartNodeId() {
            return _startId;
        }

        public int GetBountyNodeId() {
            return _bountyId;
        }

        /// <summary>
        /// Runs a breadth-first search from the player node up to
        /// ClueNodeTargetDistanceFromPlayer.Max hops and scores each free, unvisited node in range.
        /// The node becomes a clue node only when its score is the lowest found, and ties are
        /// broken at random. Then clue distances are updated around the new clue node only, not
        /// recomputed for the whole map.
        /// </summary>
        public void AddClueNode(BountyCrime crime, int playerNodeId, bool logPickLogic = false) {
            var playerNode = _gridNodes[playerNodeId];
            var currentDistanceToBounty = playerNode.DistanceToBounty;
            var settings = MainController.Instance.CMSData.StarMapSettings;
            // Starts at int.MaxValue so the first candidate always becomes the minimum.
            var minimumScore = int.MaxValue;
            var potentialNodes = new List<int>();
            BFSDistance(playerNodeId, (node, distance) => {
                // not close nodes, or bounty battle nodes, or nodes that are already events
                if (distance >= settings.ClueNodeTargetDistanceFromPlayer.Min &&
                    !node.HasVisited &&
                    node.EventType != EventType.BountyBattle &&
                    node.ClueNode == null &&
                    node.PointOfInterest == null &&
                    node.ShopDefinition == null) {
                    // reduce distance to bounty needs to be positive, and in range
                    var targetDistanceToBountyReduction = currentDistanceToBounty - node.DistanceToBounty;
                    // we want to find a node that is: 
                    // 1) away from all other clue nodes (at least X steps away from them)
                    // 2) in a ~sensible~ distance from the bounty
                    // to represent this, we'll give each node a score based off the above
                    // the lower the score the better the option
                    var score = 0;
                    var clueNodeDistanceScore = 0;
                    var bountyNodeDistanceScore = 0;
                    // Spacing penalty example: with a minimum spacing of 4 and a node 2 hops from
                    // the nearest clue, it adds 2 * (4 - 2) = 4. If no clue nodes exist yet, every
                    // value is 0, so this penalty never applies.
                    if (node.MinimumDistanceToClueNode < settings.ClueNodeMinimumDistanceFromOtherClueNodes && node.MinimumDistanceToClueNode != 0) { // nodes that are clueNodes have a 0 minimumDistanceToClueNode, so we need to exclude them from our calcs
                        // if we're closer than the minimum target distance, increase our distance
                        // we act like we're one step further away per-node that's too close, linearly
                        score += 2 * (settings.ClueNodeMinimumDistanceFromOtherClueNodes - node.MinimumDistanceToClueNode); // times 2 so that we have extra weight here (if the distance to bounty node is slightly off we don't want to override too badly)
                        clueNodeDistanceScore = score;
                    }
                    // Example: the player is 6 hops from the bounty and the node is 5, so the
                    // reduction is 1. With a target range of 2 to 3 this adds 2 - 1 = 1, and with
                    // the spacing penalty above the total score is 5. A node farther from the
                    // bounty gives a negative reduction and a larger penalty.
                    if (targetDistanceToBountyReduction < settings.ClueNodeTargetReductionInDistanceToBountyNode.Min) {
                        // we want to be at least x options closer to the bounty, so apply additional distances when we are not close enough
                        score += settings.ClueNodeTargetReductionInDistanceToBountyNode.Min - targetDistanceToBountyReduction;
                    } else if (targetDistanceToBountyReduction > settings.ClueNodeTargetReductionInDistanceToBountyNode.Max) {
                        // similarly - if we're too close, we want to be a few more steps added here
                        score += targetDistanceToBountyReduction - settings.ClueNodeTargetReductionInDistanceToBountyNode.Max;
                    }
                    // The bounty share is the total minus the spacing share. It is used only in
                    // the log line.
                    bountyNodeDistanceScore = score - clueNodeDistanceScore;
                    if (logPickLogic) {
                        Debug.LogFormat("Considering node {0}, score of {1} (min clue distance: {2}, bounty reduction distance {3})",
                            node.Id, score, clueNodeDistanceScore, bountyNodeDistanceScore);
                    }
                    if (score < minimumScore) {
                        if (logPickLogic) {
                            Debug.LogFormat("Score '{0}' less than current minimum score '{1}', clearing existing potential nodes, adding node {2} to potential node list", score, minimumScore, node.Id);
                        }
                        // A strictly lower score discards all earlier candidates, so only the
                        // nodes with the best score stay in the list.
                        potentialNodes.Clear();
                        potentialNodes.Add(node.Id);
                        minimumScore = score;
                    }
                    else if (score == minimumScore) {
                        if (logPickLogic) {
                            Debug.LogFormat("Score '{0}' equal to minimum score, adding node {1} to potential node list", score, node.Id);
                        }
                        potentialNodes.Add(node.Id);
                    }
                }
            }, settings.ClueNodeTargetDistanceFromPlayer.Max);
            if (potentialNodes.Count > 0) {
                // UnityEngine.Random.Range with ints excludes its upper bound, so any index in the
                // list can be picked.
                var newClueNodeId = potentialNodes[Random.Range(0, potentialNodes.Count)];
                if (logPickLogic) {
                    Debug.LogFormat("Picked node '{0}' from list of {1} nodes", newClueNodeId, potentialNodes.Count);
                }
                var newClueNode = _gridNodes[newClueNodeId];
                // Marking the node as Clue first matters for the update below. Under that rule the
                // new clue node gets 0, whether or not it had an earlier value.
                newClueNode.EventType = EventType.Clue;
                newClueNode.ClueNode = crime.PickRandomClueNode();
                newClueNode.Theme = newClueNode.ClueNode.Tag;
                BFSDistance(newClueNodeId, (node, distance) => {
                    // Updates clue distances incrementally. A 0 that is not on a clue node is
                    // unset, so it is replaced, as in CalculateDistanceToClueNodes.
                    node.MinimumDistanceToClueNode = node.MinimumDistanceToClueNode == 0 && node.EventType != EventType.Clue ? distance : Mathf.Min(node.MinimumDistanceToClueNode, distance);
                });
            } else {
                Debug.LogWarning("Unable to find a valid spot for next clue node, you'll have to find the bounty without more clues");
            }
        }

        /// <summary>
        /// Compares squared distances so no square root is needed. Example: a radius of 3 gives 9,
        /// so a node offset by (2, 2), squared 8, becomes seen. Nodes only turn seen and never
        /// back, so repeated calls add up what is revealed.
        /// </summary>
        public void SetNodeVisibility(int currentNodeId, float distance) {
            var distanceSquared = distance * distance;
            var currentNodePos = _gridNodes[currentNodeId].VisualPosition;
            foreach (var node in _gridNodes.Values) {
                if (node.HasSeen)
                    continue;
                var nodeDistanceSquared = (node.VisualPosition - currentNodePos).sqrMagnitude;
                if (nodeDistanceSquared < distanceSquared) {
                    node.HasSeen = true;
                }
            }
        }

        public HashSet<int> GetVisibleNodeIds() {
            var ids = new HashSet<int>();
            foreach (var node in _gridNodes.Values) {
                if (node.HasSeen) {
                    ids.Add(node.Id);
                }
            }
            return ids;
        }

        public StarMapNode GetNode(int id) {
            if (_gridNodes.ContainsKey(id)) {
                return _gridNodes[id];
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Keeps the largest squared distance and takes one square root at the end. With no nodes
        /// it returns 0.
        /// </summary>
        public float GetFurthestNodeVisualDistance(Vector2 centre) {
            float maxDistanceSquared = 0;
            foreach (var node in _gridNodes.Values) {
                maxDistanceSquared = Mathf.Max(maxDistanceSquared, (centre - node.VisualPosition).sqrMagnitude);
            }
            return Mathf.Sqrt(maxDistanceSquared);
        }

        /// <summary>
        /// Returns the middle of the bounding box of the node positions, not their average.
        /// Example: x from 0 to 10 and y from 2 to 4 gives (5, 3).
        /// </summary>
        public Vector2 GetVisualCentre() {
            float minX = float.PositiveInfinity;
            float maxX = float.NegativeInfinity;
            float minY = float.PositiveInfinity;
            float maxY = float.NegativeInfinity;
            foreach (var node in _gridNodes.Values) {
                minX = Mathf.Min(minX, node.VisualPosition.x);
                maxX = Mathf.Max(maxX, node.VisualPosition.x);
                minY = Mathf.Min(minY, node.VisualPosition.y);
                maxY = Mathf.Max(maxY, node.VisualPosition.y);
            }
            return new Vector2((minX + maxX) / 2, (minY + maxY) / 2);
        }

        public int GetGridCount() {
            return _gridNodes.Count;
        }

        /// <summary>
        /// Returns the dictionary itself, so changes by the caller affect this map.
        /// </summary>
        public Dictionary<int, StarMapNode> GetGridNodes() {
            return _gridNodes;
        }

        public StarMapZone[] GetGridZones() {
            return _gridZones;
        }

        /// <summary>
        /// Checks each moving point's node in the order given. If a node fails, the point moves to
        /// a random valid node anywhere on the map, or stays put when none exists. The result lists
        /// the node holding each point, in input order. A point moved earlier occupies its new
        /// node, so later points in the same call cannot pick it.
        /// </summary>
        public List<StarMapNode> MoveMPOIsValidNodes(List<StarMapNode> mpois) {
            var validatedMpois = new List<StarMapNode>();
            foreach (StarMapNode node in mpois) {
                var cmsMpoi = node.PointOfInterest;
                // The point's own node is judged without the point on it, else it is never empty.
                node.PointOfInterest = null;
                var isValidPoint = IsValidMpoiNode(node, cmsMpoi.MinNodeDistanceFromShip);
                node.PointOfInterest = cmsMpoi;
                if (!isValidPoint) {
                    // if there is a node that is not too close to a ship, then we want to move the poi
                    var validNodes = new List<StarMapNode>();
                    foreach (var starMapPoint in _gridNodes) {
                        var foundNode = starMapPoint.Value;
                        if (IsValidMpoiNode(foundNode, cmsMpoi.MinNodeDistanceFromShip)) {
                            validNodes.Add(foundNode);
                        }
                    }
                    if (validNodes.Count > 0) {
                        var randomPick = Random.Range(0, validNodes.Count);
                        var moveNode = validNodes[randomPick];
                        moveNode.PointOfInterest = cmsMpoi;
                        node.PointOfInterest = null;
                        validatedMpois.Add(moveNode);
                    }
                    else {
                        validatedMpois.Add(node);
                    }
                } 
                else {
                    validatedMpois.Add(node);
                }
            }

            return validatedMpois;
        }

        public void SetInitialTurnCounts(List<StarMapNode> mpois) {
            foreach (StarMapNode node in mpois) {
                var cmsMpoi = node.PointOfInterest;
                // Random.Range with ints excludes the maximum, so the + 1 makes MoveSpeedMax
                // reachable. Example: speeds from 2 to 4 give Range(2, 5), which is 2 to 4, so the
                // counter starts at 1 to 3.
                node.MPoiNumTurnsUntilNextMove = Random.Range(cmsMpoi.MoveSpeedMin, cmsMpoi.MoveSpeedMax + 1) - 1;
            }
        }

        /// <summary>
        /// A node is valid when it is at least minDistanceToShip hops from the start node, empty of
        /// events, and, at the top level, has at least one valid neighbour. The neighbour check
        /// passes false, so the recursion stops one level deep.
        /// </summary>
        private bool IsValidMpoiNode(StarMapNode node, int minDistanceToShip, bool checkConnectedNodes = true) {
            // MPOI needs to start at a place that is in between min and max distance away from a player ship (to allow it a chance to chase down the player)
            var distanceToShip = 0;
            // Searches the whole reachable graph with no depth limit. If the start node is not
            // reachable, distanceToShip stays 0 and the node fails whenever minDistanceToShip is
            // above 0.
            BFSDistance(node.Id, delegate(StarMapNode nodeFound, int distance) {
                if (nodeFound.Id == _startId) {
                    distanceToShip = distance;
                }
            });
            if (distanceToShip < minDistanceToShip) {
                return false;
            }

            // MPOI needs to start on an empty node without an event
            var isEmpty = node.Id != _startId &&
                          node.PointOfInterest == null &&
                          node.EventType != EventType.BountyBattle &&
                          node.EventType != EventType.Shop &&
                          node.EventType != EventType.Clue;
            if (!isEmpty) {
                return false;
            }
            
            // the mpois need to be able to move immediately - make sure at least one node connected to the node is also valid
            if (checkConnectedNodes) {
                var hasValidConnectedNode = false;
                foreach (var connectedId in node.Connections) {
                    var connectedNode = _gridNodes[connectedId];
                    if (IsValidMpoiNode(connectedNode, minDistanceToShip, false)) {
                        hasValidConnectedNode = true;
                        break;
                    }
                }
                if (!hasValidConnectedNode) {
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Nodes that the bounty node cannot reach keep whatever DistanceToBounty they held before.
        /// </summary>
        private void CalculateDistancesToBounty() {
            BFSDistance(_bountyId, (node, distance) => {
                node.DistanceToBounty = distance;
            });
        }

        /// <summary>
        /// Runs one breadth-first search per clue node and keeps each node's smallest hop count to
        /// any clue. Old values are not cleared first, but taking the minimum keeps repeated calls
        /// stable. The return value is the number of clue nodes, which AddInitialClueNodes uses.
        /// </summary>
        private int CalculateDistanceToClueNodes() {
            var clueNodeCount = 0;
            foreach (var nodeId in _gridNodes.Keys) {
                if (_gridNodes[nodeId].EventType == EventType.Clue) {
                    clueNodeCount += 1;
                    BFSDistance(nodeId, (node, distance) => {
                        // A 0 is ambiguous: clue nodes hold a real 0, while other nodes hold 0
                        // when no value has been set yet. Only the second kind is overwritten.
                        if (node.MinimumDistanceToClueNode == 0 && node.EventType != EventType.Clue) {
                            node.MinimumDistanceToClueNode = distance;
                        }
                        else {
                            node.MinimumDistanceToClueNode = Mathf.Min(node.MinimumDistanceToClueNode, distance);
                        }
                    });
                }
            }
            return clueNodeCount;
        }

        /// <summary>
        /// Visits the graph level by level and calls distanceDelegate once for each reachable node
        /// with its hop count, starting at 0 for startPoint. maxDistance is inclusive: with a value
        /// of 2, nodes at depths 0, 1 and 2 are visited.
        /// </summary>
        private void BFSDistance(int startPoint, Action<StarMapNode, int> distanceDelegate, int? maxDistance = null) {
            int dist = 0;
            var thisRound = new HashSet<int>();
            var nextRound = new HashSet<int>{startPoint};
            var hitSet = new HashSet<int>();
            while (nextRound.Count > 0) {
                if (maxDistance.HasValue && dist > maxDistance.Value) {
                    break;
                }
                // The two sets swap roles each round, so the same two sets are reused throughout
                // instead of new ones being made.
                var temp = thisRound;
                thisRound = nextRound;
                nextRound = temp;
                nextRound.Clear();
                foreach (var nodeId in thisRound) {
                    hitSet.Add(nodeId);
                    var node = _gridNodes[nodeId];
                    distanceDelegate(node, dist);
                    foreach (var connectedNodeId in node.Connections) {
                        // A node reached from two frontier nodes in the same round is added once,
                        // because nextRound is a set; a node of this round is not queued again.
                        if (!hitSet.Contains(connectedNodeId) && !thisRound.Contains(connectedNodeId)) {
                            nextRound.Add(connectedNodeId);
                        }
                    }
                }
                dist += 1;
            }
        }

        /// <summary>
        /// Same as Init but without the bounty distance pass, so each node keeps the
        /// DistanceToBounty it was given.
        /// </summary>
        public void Debug_Init(int bountyNodeId, int startNodeId, StarMapNode[] newPoints, StarMapZone[] newZones) {
            Debug.Log("Using debug init for star map data - if this isn't for a debug scene then this needs to change!");
            _initialised = true;
            _bountyId = bountyNodeId;
            _startId = startNodeId;
            _gridNodes = new Dictionary<int, StarMapNode>();
            for (int i = 0, count = newPoints.Length; i < count; i++) {
                var node = newPoints[i];
                _gridNodes[node.Id] = node;
            }
            _gridZones = newZones;
        }
    }

    public class StarMapConnection {
        public StarMapNode[] Nodes = new StarMapNode[2];

        public StarMapConnection(StarMapNode node1, StarMapNode node2) {
            Nodes[0] = node1;
            Nodes[1] = node2;
        }
    }

    /// <summary>
    /// A map node that is changed in place. Connections holds neighbour ids and serves as the
    /// adjacency for every search.
    /// </summary>
    public class StarMapNode {
        public int Id;
        public string Name;
        public HashSet<int> Connections = new HashSet<int>();
        public Vector2 VisualPosition;
        public bool HasVisited;
        public bool HasSeen;
        public EventType EventType;
        public Theme Theme;
        public Zone Zone;
        public PointOfInterest PointOfInterest;
        public List<int> MovingPointOfInterestTrail;
        /// <summary>
        /// Number of turns before a moving point of interest on this node moves again.
        /// ParseResponse only sets it for moving points.
        /// </summary>
        public int MPoiNumTurnsUntilNextMove;
        public string ShopEventId; // could be a tweaked version of the event shop definition
        public string ShopId; // link back to the event shop defintion
        public ShopDiscount Discount;
        public EventShop ShopDefinition;
        public ClueNode ClueNode;
        /// <summary>
        /// Hop count to the bounty node, written by CalculateDistancesToBounty.
        /// </summary>
        public int DistanceToBounty;
        /// <summary>
        /// Hops to the nearest clue node. 0 means either that this is a clue node or that no value
        /// has been set yet.
        /// </summary>
        public int MinimumDistanceToClueNode;
    }

    /// <summary>
    /// A zone definition together with the nodes assigned to it, in the order the response listed
    /// them.
    /// </summary>
    public class StarMapZone {
        public StarMapNode[] Nodes;
        public Zone Zone;

        public StarMapZone(StarMapNode[] nodes, Zone zone) {
            Nodes = nodes;
            Zone = zone;
        }
    }
}
