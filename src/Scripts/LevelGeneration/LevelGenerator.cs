using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Builds the level as a list of PathNode grid cells and then spawns floor, defences, fences,
/// obstacles and islands for them. Each cell is 6 world units square, so cell (x, y) covers world
/// x*6..x*6+6 and z y*6..y*6+6.
/// </summary>
public class LevelGenerator : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it always refers to the most recently awoken generator.
    /// </summary>
    public static LevelGenerator ThisController;

    // Inspector variables
    public LevelGenerationRules Rules; // Values for what makes level higher or more difficult
    private PathFinding pathFinding; // reference to aStar navigation
    [HideInInspector] public MainGameController controller; // reference to parent script
    public GameObject innerFloorTile;
    public GameObject edgeFloorTile;
    public GameObject edge;
    public GameObject singleBumper;
    public GameObject fenceCorner;
    public GameObject fence;
    public GameObject gate;
    public GameObject smallObstacle;
    public GameObject largeObstacle;
    public GameObject arrowTower;
    public GameObject cannonTower;
    public GameObject castle;
    public GameObject island;
    public GameObject rangeNotice;

    public static LevelType CurrentLevelType = LevelType.Open; //A flag used to see what style of level needs to be generated

    // public lists of materials to be used for randomized textures for island parts and grass
    public List<Material> grassTextures;
    public List<Material> chunkTextures;

    /// <summary>
    /// Shuffled tags used by GenerateOpenStyleMap to decide the order of its placements. EmptyFloor
    /// stands for a "fancy" slot that becomes an empty floor cell.
    /// </summary>
    private enum PlacementType
    {
        EmptyFloor,
        ArrowTower,
        Cannon,
        Castle
    }

    // Persistent variables
    private List<PathNode> SetUpNodes = new List<PathNode>(); // the list of all the path nodes within the level
    private List<GameObject> MapObjects = new List<GameObject>(); // keeping track of created gameobjects for clean shutdown
    public Vector3 playerSpace = Vector3.zero; // references to player spawnpoint

    /// <summary>
    /// CreateNextNode overwrites this on every call, and GenerateDonut sets it to each castle spawn
    /// point. CreateNextNode reads it when chasePrevious is set, to favour cells grown from the
    /// last placed node.
    /// </summary>
    private Vector2 previousNode = Vector2.zero; // used for some generation voodoo

    private void Awake()
    {
        ThisController = this;
    }

    // Handle script main behaviors.
    public void GenerateOnLevel()
    {
        // create the mapa, used for openstyle dynamic
        GenerateOpenStyleMap();
        // tell the navigation what has been constructed
        SettlePathFinding();
        // finalize things by putting in something dumb in the background
        InstantiateIslands();
    }

    // Handle script main behaviors.
    public void GenerateTutorial()
    {
        // create the mapa, used for tutorial dynamic
        GenerateBabyMap();
        // create the floor tiles based on the mapa
        InstantiateFloor();
        // create the defenses desginated in the mapa
        InstantiateDefenses();
        // Set the navigation based on the mapa
        SettlePathFinding();
        // finalize things by putting in something dumb in the background
        InstantiateIslands();
    }

    // Clean up script for level swap
    public void DestructLevel()
    {
        // clear the mapa
        SetUpNodes.Clear();
        // clear the actual game objects used to create the mapa
        for (int i = MapObjects.Count; i > 0; i--)
        {
            // Destroy only takes effect at the end of the frame. The range notices are not in
            // MapObjects; they go with the defence they are parented to.
            Destroy(MapObjects[i - 1].gameObject);
        }
        MapObjects.Clear();
    }

    #region generationCode
    private void GenerateOpenStyleMap()
    {
        // Map bearing node used for assumptive generation:
        // Establish a starting point for navigation in the center of the screen.
        PathNode originNode = CreateNextNode(NodeType.PlayerSpace, 4, 1);
        // Every generator assumes SetUpNodes is empty on entry. CreateNextNode then finds no
        // candidates and returns a node at (0,0), so the first node sits at the origin.
        SetUpNodes.Add(originNode);

        // Calculate the values of the level
        float cellSize = 6;
        Vector3 locationAdjustment = new Vector3(originNode.location.x * cellSize, 0, originNode.location.y * cellSize);
        // The integer overload excludes its upper bound, so xAdjust is 1, 2 or 3. With the origin
        // at (0,0) the spawn ends up at (1..3, 0, 4) inside the first cell.
        float xAdjust = Random.Range(1, 4);
        float yAdjust = 4f;
        Vector3 playerSpawnAdjust = new Vector3(xAdjust, 0, yAdjust);

        // The final position of the player:
        playerSpace = locationAdjustment + playerSpawnAdjust;
        
        /*
         * Create the path and map nodes for the map. Begin by asserting the final few nodes of the path finding.
         * This aids the path finidng AI in selecting a way out while keeping the natural compactness of the map.
         */

        //place required graspable points at the top of the starting map
        SetUpNodes.Add(CreateNextNode(NodeType.PlayerSpace, 4, 1));
        //add the exact same node in the cells below it to match the defense pattern
        SetUpNodes.Add(CreateNextNode(NodeType.PlayerSpace, 4, 1, false,
            null,
            null,
            false,
            Towers.None,
            new Vector2(0, -1)));

        // Throw in some lobby extentions so the map isn't compact
        LevelNodeInfo levelInfo = Rules.OpenStyleMapRules.GenerateInformation((int)SaveContainer.PlayLevel);
        int fDefs    = levelInfo.Fancy;
        List<int> aDefs = levelInfo.ArchersAndStrength;
        List<int> cDefs = levelInfo.CannonsAndStrength;
        List<int> kDefs = levelInfo.CastlesAndStrength;
        int countSmObstacle = levelInfo.SmallObstacles;
        int countLgObstacle = levelInfo.LargeObstacles;

        // handle starting empty spaces
        int initEmptyCountMin = Rules.OpenStyleMapRules.InitEmptyFloorCountMin; // start to allow empty spaces from this number
        int initEmptyCountMax = Rules.OpenStyleMapRules.InitEmptyFloorCountMax; // Clamp at this number of initial empty spaces
        int initEmptyLevelCountMin = Rules.OpenStyleMapRules.InitEmptyFloorMinLevelThreshold; // Beginning of growth of empty spaces
        int initEmptyLevelCountMax = Rules.OpenStyleMapRules.InitEmptyFloorMaxLevelThreshold; // falloff of empty spaces

        int adjustedCurrentLevel = (int)SaveContainer.PlayLevel - (initEmptyLevelCountMin); // treat the min with the value
        int adjustedMaxLevel = initEmptyLevelCountMax - (initEmptyLevelCountMin); // treat the max with the value

        // Fraction of the way from the min level threshold to the max threshold, clamped to 0..1.
        // For example, thresholds 3 and 13 at level 8 give 5/10 = 0.5, and an empty range of 1..5
        // then lerps to 3. The max threshold must differ from the min threshold, or the divisor is
        // zero.
        float lerpBetween = Mathf.Clamp(((float)adjustedCurrentLevel / (float)adjustedMaxLevel), 0.0f, 1.0f); // final percent of empties to allow

        // determine how many empties to allow
        int initEmptyCount = Mathf.RoundToInt(Mathf.Lerp(initEmptyCountMin, initEmptyCountMax, lerpBetween));
        // The early empties never outnumber the fancy count.
        for (int i = 0; i < Math.Min(initEmptyCount, fDefs); i++)
        {
            // add initial empty spaces, not flagged as already placed, so they are allowed to get attacked, press some arrow further only.
            SetUpNodes.Add(CreateNextNode(NodeType.Empty));
        }

        // determine the placement of key map elements
        int totalDefences = fDefs + aDefs.Count + cDefs.Count + kDefs.Count;

        // handle the list of placeable requested items that aren't 'floor'
        List<PlacementType> typesToPlace = new List<PlacementType>();

        // add them for all fancy arrow towers which form up the first blob of the map
        for (int i = 0; i < fDefs; i++)
        {
            typesToPlace.Add(PlacementType.EmptyFloor);
        }

        for (int i = 0; i < aDefs.Count; i++)
        {
            typesToPlace.Add(PlacementType.ArrowTower);
        }
        for (int i = 0; i < cDefs.Count; i++)
        {
            typesToPlace.Add(PlacementType.Cannon);
        }
        for (int i = 0; i < kDefs.Count; i++)
        {
            typesToPlace.Add(PlacementType.Castle);
        }

        // reshuffle the list to randomize the output
        int shuffleFrom = 0;
        // Swaps each slot with a random index drawn from shuffleFrom up to the range bound.
        for (int i = 0; i < totalDefences; i++)
        {
            int newLocation = Random.Range(shuffleFrom, totalDefences - 1);
            PlacementType currentHolding = typesToPlace[newLocation];
            typesToPlace[newLocation] = typesToPlace[i];
            typesToPlace[i] = currentHolding;
        }

        // handle the actual placing process
        int aNodeIndex = 0;
        int cNodeIndex = 0;
        int kNodeIndex = 0;
        // Each tower list is consumed in order by its own index. typesToPlace holds exactly
        // aDefs.Count arrow tags, cDefs.Count cannon tags and kDefs.Count castle tags, so the
        // indices stay in range.
        for (int i = 0; i < totalDefences; i++)
        {
            if (typesToPlace[i] == PlacementType.EmptyFloor)
            {
                SetUpNodes.Add(CreateNextNode(NodeType.Empty, 4, 1, true));
            }
            else if (typesToPlace[i] == PlacementType.ArrowTower)
            {
                // The arrow tower is pulled toward cells that touch the player space, a lobby,
                // another defence or a castle.
                SetUpNodes.Add(CreateNextNode(NodeType.Defensive, 4, 1, true, 
                    ls(NodeType.PlayerSpace, NodeType.Lobby, NodeType.Defensive, NodeType.Castle),
                    null,
                    false,
                    Towers.OneArrow,
                    new Vector2(),
                    aDefs[aNodeIndex]));
                aNodeIndex++;
            }
            else if (typesToPlace[i] == PlacementType.Cannon)
            {
                SetUpNodes.Add(CreateNextNode(NodeType.Defensive, 4, 1, true,
                    ls(NodeType.PlayerSpace, NodeType.Lobby, NodeType.Defensive, NodeType.Castle),
                    null,
                    false,
                    Towers.OneCannon,
                    new Vector2(),
                    cDefs[cNodeIndex]));
                cNodeIndex++;
            }
            else if (typesToPlace[i] == PlacementType.Castle)
            {
                // A castle is pulled only toward player space or other castles.
                SetUpNodes.Add(CreateNextNode(NodeType.Castle, 4, 1, true,
                    ls(NodeType.PlayerSpace, NodeType.Castle),
                    null,
                    false,
                    Towers.None,
                    new Vector2(),
                    kDefs[kNodeIndex]));
                kNodeIndex++;
            }
        }

        // Finalize what was set up in the section above.
        InstantiateFloor();
        // Fences and defences must exist before PlaceObstacles, because obstacle placement checks
        // their colliders.
        InstantiateDefenses();
        // Runs after the floor is built. It only retypes Empty nodes as Lobby, and the floor
        // depends only on whether a node is a Gap.
        SetLobbies(originNode.location);
        PlaceObstacles(countSmObstacle, countLgObstacle);
    }

    /// <summary>
    /// Builds a player cell, a cluster of lobby and empty cells, and then one group per castle of
    /// its towers followed by the castle.
    /// </summary>
    private void GenerateSimple()
    {
        // Map bearing node used for assumptive generation:
        // this is where the player will spawn and it's a fancy resource vault.
        PathNode nodeOne = CreateNextNode(NodeType.PlayerSpace, 4, 1);
        SetUpNodes.Add(nodeOne);

        // Calculate the postion of where the player will spawn:
        playerSpace = new Vector3(nodeOne.location.x * 6 + 3, 0, nodeOne.location.y * 6 + 5);

        /*
         * Create the path and map nodes for the map. Begin by asserting the final few nodes of the path finding.
         * This aids the path finidng AI in selecting a way out while keeping the natural compactness of the map.
         */

        //place required graspable points at the top of the starting map
        SetUpNodes.Add(CreateNextNode(NodeType.PlayerSpace, 4, 1, false, null, null, false, Towers.None, new Vector2(0, -1)));

        LevelNodeInfo levelInfo = Rules.SimpleMapRules.GenerateInformation((int)SaveContainer.PlayLevel);
        int fDefs = levelInfo.Fancy;
        List<int> aDefs = levelInfo.ArchersAndStrength;
        List<int> cDefs = levelInfo.CannonsAndStrength;
        List<int> kDefs = levelInfo.CastlesAndStrength;
        int countSmObstacle = levelInfo.SmallObstacles;
        int countLgObstacle = levelInfo.LargeObstacles;

        // add a few castles
        for (int i = 0; i < fDefs + 2; i++)
        {
            // Each pass adds one lobby with at most two neighbours and two single-neighbour
            // empties, for fDefs + 2 passes.
            SetUpNodes.Add(CreateNextNode(NodeType.Lobby, 2, 2, true));
            for (int k = 0; k < 2; k++)
            {
                SetUpNodes.Add(CreateNextNode(NodeType.Empty, 1, 1, false));
            }
        }

        // put in some castles that are connected to the same other defensive stuff
        for (int k = 0; k < kDefs.Count; k++)
        {
            List<int> arrDefsList = new List<int>();
            for (int i = 0; i < aDefs.Count; i++)
            {
                // Archer i goes to castle i % kDefs.Count. For example, five archers and two
                // castles give castle 0 archers 0, 2 and 4, and castle 1 archers 1 and 3. With no
                // castles the outer loop never runs, so the modulo is never evaluated.
                if (k == i % kDefs.Count)
                {
                    arrDefsList.Add(aDefs[i]);
                }
            }

            List<int> cannonDefsList = new List<int>();
            for (int i = 0; i < cDefs.Count; i++)
            {
                if (k == i % kDefs.Count)
                {
                    cannonDefsList.Add(cDefs[i]);
                }
            }

            int additionalArrIndex = 0;
            int additionCannonIndex = 0;
            // The first tower of a group may attach to existing defences. The rest set
            // chasePrevious, which makes them grow from whichever node was placed last.
            if (arrDefsList.Count > 0)
            {
                SetUpNodes.Add(CreateNextNode(NodeType.Defensive, 3, 2, true,
                    ls(NodeType.PlayerSpace, NodeType.Defensive, NodeType.Castle),
                    null,
                    false,
                    Towers.OneArrow,
                    new Vector2(),
                    arrDefsList[0]));
                additionalArrIndex = 1;
            }
            else if (cannonDefsList.Count > 0)
            {
                SetUpNodes.Add(CreateNextNode(NodeType.Defensive, 3, 2, true,
                    ls(NodeType.PlayerSpace, NodeType.Defensive, NodeType.Castle),
                    null,
                    false,
                    Towers.OneCannon,
                    new Vector2(),
                    cannonDefsList[0]));
                additionCannonIndex = 1;
            }

            for (int i = additionalArrIndex; i < arrDefsList.Count; i++)
            {
                SetUpNodes.Add(CreateNextNode(NodeType.Defensive, 2, 1, false,
                    ls(NodeType.PlayerSpace, NodeType.Castle),
                    null,
                    true,
                    Towers.OneArrow,
                    new Vector2(),
                    arrDefsList[i]));
            }
            for (int i = additionCannonIndex; i < cannonDefsList.Count; i++)
            {
                SetUpNodes.Add(CreateNextNode(NodeType.Defensive, 2, 1, false,
                    ls(NodeType.PlayerSpace, NodeType.Castle),
                    null,
                    true,
                    Towers.OneCannon,
                    new Vector2(),
                    cannonDefsList[i]));
            }

            SetUpNodes.Add(CreateNextNode(NodeType.Castle, 2, 1, false,
                ls(NodeType.PlayerSpace, NodeType.Castle),
                null,
                true,
                Towers.None,
                new Vector2(),
                kDefs[k]));
        }

        SetLobbies(nodeOne.location);
        PlaceObstacles(countSmObstacle, countLgObstacle);
    }

    /// <summary>
    /// Builds a ring of Empty cells around a blob of Gap cells. The player starts on the top of the
    /// ring, and castles are carved into the ring.
    /// </summary>
    private void GenerateDonut()
    {
        // Calculate how many of each thing you want to place
        LevelNodeInfo levelInfo = Rules.DonutMapRules.GenerateInformation((int)SaveContainer.PlayLevel);
        // One more fancy slot than the rules give, so at least one Gap node exists when Fancy is
        // zero.
        int fDefs = levelInfo.Fancy + 1;
        List<int> aDefs = levelInfo.ArchersAndStrength;
        List<int> cDefs = levelInfo.CannonsAndStrength;
        List<int> kDefs = levelInfo.CastlesAndStrength;
        int countSmObstacle = levelInfo.SmallObstacles;
        int countLgObstacle = levelInfo.LargeObstacles;

        // place beginning little donut nodes
        for (int i = 0; i < fDefs; i++)
        {
            // Gap cells get no floor or fences, which leaves a hole inside the ring.
            SetUpNodes.Add(CreateNextNode(NodeType.Gap, 4, 1));
        }

        // Create an outer ring of empty spaces
        int donutTilecount = SetUpNodes.Count;

        // Create a direction to go in for were the player will spawn
        Vector2 rightLeftStart = new Vector2((Random.Range(0, 10) <= 5 ? -1 : 1), 1);

        Vector2 bigValue = new Vector2(rightLeftStart.x * -100, -100);
        PathNode toTurnToPlayer = new PathNode();

        // donutTilecount was taken before the ring was added, so only the gap nodes are expanded.
        // Each ring node is added before the next gap is inspected, so a cell shared by two gaps
        // is added once.
        for (int i = 0; i < donutTilecount; i++)
        {
            // Create a list of surrounding nodes to inspect
            List<PathNode> surroundingNodes = SurroundingNodes(SetUpNodes[i].location, true, true, false);

            // Diagonals are included, and the gap's own cell is excluded because it already
            // exists.
            foreach (PathNode node in surroundingNodes)
            {
                // Create a new empty node.
                PathNode holePlaceholder = new PathNode();
                holePlaceholder.location = node.location;
                holePlaceholder.nodeType = NodeType.Empty;
                SetUpNodes.Add(holePlaceholder);

                // Calculate where the player should be.
                if (holePlaceholder.location.y > bigValue.y || (holePlaceholder.location.y >= bigValue.y && holePlaceholder.location.x >= bigValue.x * rightLeftStart.x))
                {
                    bigValue = holePlaceholder.location;
                    toTurnToPlayer = holePlaceholder;
                }
            }
        }

        toTurnToPlayer.nodeType = NodeType.PlayerSpace;
        // FindNode never returns null. If the cell below is not in the map, this write goes to a
        // detached node and has no effect.
        FindNode(new Vector2(toTurnToPlayer.location.x, toTurnToPlayer.location.y - 1)).nodeType = NodeType.PlayerSpace;

        // Player spawn is 3 units across and 5 units up inside the chosen cell.
        playerSpace = new Vector3(toTurnToPlayer.location.x * 6 + 3, 0, toTurnToPlayer.location.y * 6 + 5);

        // Add castles to the donut
        // cycle through all the castle defense types and for each one.
        for (int k = 0; k < kDefs.Count; k++)
        {
            // Pick a spawn point
            PathNode spawnPoint = PickRandomFromList(SetUpNodes, ls(NodeType.Lobby, NodeType.Empty));
            // Assert that for now it's true that it should have only 3 non null neighbors and none of those neighbors are nav locations
            // if it doesnt abandon the node for the next random node.
            while(true)
            {
                List<PathNode> nodes = SurroundingNodes(spawnPoint.location);
                // With no filter, NeighborsInList counts every real node, because only unoccupied
                // placeholders are NotSet.
                if (NeighborsInList(nodes) > 3 || NeighborsInList(nodes, ls(NodeType.PlayerSpace)) != 0)
                {
                    spawnPoint = PickRandomFromList(SetUpNodes, ls(NodeType.Lobby, NodeType.Empty));
                }
                else
                {
                    break;
                }
            }
            
            previousNode = spawnPoint.location;

            // Holding structures that will contain the towers that are connected to the next castle type.
            List<int> arrDefsList = new List<int>();
            for (int i = 0; i < aDefs.Count; i++)
            {
                if (k == i % kDefs.Count)
                {
                    arrDefsList.Add(aDefs[i]);
                }
            }
            List<int> cannonDefsList = new List<int>();
            for (int i = 0; i < cDefs.Count; i++)
            {
                if (k == i % kDefs.Count)
                {
                    cannonDefsList.Add(cDefs[i]);
                }
            }

            // Prep indexes for the castle placement
            int additionalArrIndex = 0;
            int additionCannonIndex = 0;

            // Based off how many archers to attach and what's left after the castle has a strength value associated with it a new defense is added:
            if (arrDefsList.Count > 0)
            {
                // The picked ring cell itself becomes the first arrow or cannon tower. Only when
                // the castle has no towers does it become the castle.
                spawnPoint.nodeType = NodeType.Defensive;
                spawnPoint.containedTowers = Towers.OneArrow;
                spawnPoint.Strength = arrDefsList[0];
                additionalArrIndex = 1;
            }
            else if (cannonDefsList.Count > 0)
            {
                spawnPoint.nodeType = NodeType.Defensive;
                spawnPoint.containedTowers = Towers.OneCannon;
                spawnPoint.Strength = cannonDefsList[0];
                additionCannonIndex = 1;
            }
            else
            {
                spawnPoint.nodeType = NodeType.Castle;
                spawnPoint.containedTowers = Towers.OneArrow;
                spawnPoint.Strength = kDefs[k];
            }

            // Add nav nodes for the neighboring defenses
            for (int i = additionalArrIndex; i < arrDefsList.Count; i++)
            {
                // Further towers grow away from the player space and castles, chasing the previous
                // node so the group stays together.
                SetUpNodes.Add(CreateNextNode(NodeType.Defensive, 3, 1, false,
                    null,
                    ls(NodeType.PlayerSpace, NodeType.Castle),
                    true,
                    Towers.OneArrow,
                    new Vector2(),
                    arrDefsList[i]));
            }
            for (int i = additionCannonIndex; i < cannonDefsList.Count; i++)
            {
                SetUpNodes.Add(CreateNextNode(NodeType.Defensive, 3, 1, false,
                    null,
                    ls(NodeType.PlayerSpace, NodeType.Castle),
                    true,
                    Towers.OneCannon,
                    new Vector2(),
                    cannonDefsList[i]));
            }

            // Finish with the castle nav node if there is some kind of assert clause if not perhaps up later:
            if (arrDefsList.Count != 0 || cannonDefsList.Count != 0)
            {
                SetUpNodes.Add(CreateNextNode(NodeType.Castle, 3, 1, false,
                    null,
                    ls(NodeType.PlayerSpace, NodeType.Castle),
                    true,
                    Towers.None,
                    new Vector2(),
                    kDefs[k]));
            }
        }

        // Set up gates and walls and stuff.
        SetLobbies(toTurnToPlayer.location);
        PlaceObstacles(countSmObstacle, countLgObstacle);
    }

    /// <summary>
    /// Builds a straight spine with perpendicular prongs at every second cell. Castles sit at the
    /// prong tips with their archers along the prong.
    /// </summary>
    private void GenerateProng()
    {
        // generate a random direction for the rake to head
        List<Vector2> directionList = new List<Vector2>();
        // Collects only the four orthogonal unit steps: (-1,0), (0,-1), (0,1), (1,0).
        for (int i = -1; i <= 1; i++)
        {
            for (int k = -1; k <= 1; k++)
            {
                if (Mathf.Abs(i) + Mathf.Abs(k) == 1)
                {
                    directionList.Add(new Vector2(i, k));
                }
            }
        }
        Vector2 direction = directionList[Random.Range(0, 4)];

        LevelNodeInfo levelInfo = Rules.ProngMapRules.GenerateInformation((int)SaveContainer.PlayLevel);
        int fDefs = levelInfo.Fancy;
        List<int> aDefs = levelInfo.ArchersAndStrength;
        List<int> kDefs = levelInfo.CastlesAndStrength;
        int countSmObstacle = levelInfo.SmallObstacles;
        int countLgObstacle = levelInfo.LargeObstacles;

        // One prong per castle or fancy slot.
        int fieldCount = kDefs.Count + fDefs;

        // based on position, direction, and repetition of a castle, build a rake style line to navigate.
        for (int i = 0; i < (fieldCount * 2) - 1; i++)
        {
            PathNode location = new PathNode();
            location.location = direction * i;
            location.nodeType = NodeType.Empty;
            SetUpNodes.Add(location);
        }

        // Calculate which castles have neighboring defenses and how many you want
        List<int> locationsOfCastle = new List<int>();
        // Draws distinct prong indices in 0..fieldCount-1. This only ends if kDefs.Count is at
        // most fieldCount, which holds while fDefs is not negative.
        while (locationsOfCastle.Count < kDefs.Count)
        {
            int castleLocation = Random.Range(0, fieldCount);
            while (locationsOfCastle.Contains(castleLocation))
            {
                castleLocation = Random.Range(0, fieldCount);
            }
            locationsOfCastle.Add(castleLocation);
        }
        int indexModifier = 0;
        for (int i = 0; i < fieldCount; i++)
        {
            bool direc = Random.Range(0, 2) == 0;
            // Unit step perpendicular to the spine, with the side chosen per prong.
            Vector2 swizzler = new Vector2(direction.x == 0 ? ((direc) ? -1 : 1) : 0, direction.y == 0 ? ((direc) ? -1 : 1) : 0);
            // Prong length is the archers per castle plus one, rounded up. For example, five
            // archers and two castles give ceil(2.5 + 1) = 4: up to three archer cells and then
            // the castle at the tip.
            int acolamount = Mathf.CeilToInt((aDefs.Count) / ((float)kDefs.Count) + 1);
            int acolIndex = 0;
            // place archers before kings
            for (int p = 1; p < acolamount + 1; p++)
            {
                PathNode location = new PathNode();
                location.location = direction * i * 2 + swizzler * p;
                location.nodeType = NodeType.Empty;
                if (locationsOfCastle.Contains(i))
                {
                    List<int> miniAcolsList = new List<int>();
                    for (int k = 0; k < aDefs.Count; k++)
                    {
                        // indexModifier counts the castle prongs already passed, so it matches the
                        // castle index used for the modulo split.
                        if (indexModifier == k % kDefs.Count)
                        {
                            miniAcolsList.Add(aDefs[k]);
                        }
                    }
                    if (p == acolamount)
                    {
                        location.nodeType = NodeType.Castle;
                        location.Strength = kDefs[indexModifier];
                    }
                    else if (p - 1 < miniAcolsList.Count)
                    {
                        location.nodeType = NodeType.Defensive;
                        location.containedTowers = Towers.OneArrow;
                        location.Strength = miniAcolsList[acolIndex];
                        acolIndex++;
                    }
                }
                SetUpNodes.Add(location);
            }
            // at the end calculate the colors for the next castle
            if (locationsOfCastle.Contains(i))
            {
                // Only prongs that carry a castle advance the castle index.
                indexModifier++;
            }
        }

        // setup nodes at center of map
        SetUpNodes.Add(CreateNextNode(NodeType.PlayerSpace, 2, 1, false, ls(NodeType.Defensive, NodeType.Castle)));

        // The second player cell chases the first, so the two end up adjacent.
        PathNode playerNode = CreateNextNode(NodeType.PlayerSpace, 4, 1, false, ls(NodeType.Defensive, NodeType.Castle), null, true);
        SetUpNodes.Add(playerNode);

        playerSpace = new Vector3(playerNode.location.x * 6 + 3, 0, playerNode.location.y * 6 + 5);

        SetLobbies(playerNode.location);
        PlaceObstacles(countSmObstacle, countLgObstacle);
    }

    /// <summary>
    /// Puts a castle at the origin, fills all eight surrounding cells with defences, and wraps them
    /// in empty cells. The result is a 5x5 block before the player cell is attached.
    /// </summary>
    private void GenerateStronghold()
    {
        LevelNodeInfo levelInfo = Rules.StrongholdMapRules.GenerateInformation((int)SaveContainer.PlayLevel);
        List<int> aDefs = levelInfo.ArchersAndStrength;
        List<int> kDefs = levelInfo.CastlesAndStrength;
        int countSmObstacle = levelInfo.SmallObstacles;
        int countLgObstacle = levelInfo.LargeObstacles;
        //asssumption: We can have complex defenses and maps, so use that as a full blown source of fear.

        // Place a castle in the center of the map. Assert one archer node and the rest cannon nodes.
        SetUpNodes.Add(CreateNextNode(NodeType.Castle, 4, 1, false, null, null, false, Towers.None, new Vector2(), kDefs[0]));

        // Calculate the nearyby cells that the castle is actively attacking
        List<PathNode> neighbors = SurroundingNodes(SetUpNodes[0].location, true, true);
        int j = 0;
        while (neighbors.Count > 0)
        {
            int theOne = Random.Range(0, neighbors.Count);
            PathNode placeholder = new PathNode();
            placeholder.location = neighbors[theOne].location;
            // The first aDefs.Count random cells get arrow towers; the remaining cells are
            // Defensive without a tower.
            if (aDefs.Count > j)
            {
                placeholder.nodeType = NodeType.Defensive;
                placeholder.containedTowers = Towers.OneArrow;
                placeholder.Strength = aDefs[j];
                j++;
            }
            else
            {
                placeholder.nodeType = NodeType.Defensive;
            }
            SetUpNodes.Add(placeholder);
            neighbors.RemoveAt(theOne);
        }

        // Surround the newly created locations with empty space.
        int count = SetUpNodes.Count;
        // count is fixed before the loop, so only the nine core cells are expanded. Each new cell
        // is added before the next core cell is checked, so no ring cell is duplicated.
        for (int i = 0; i < count; i++)
        {
            List<PathNode> nextNeighbors = SurroundingNodes(SetUpNodes[i].location, true, true);
            foreach (PathNode node in nextNeighbors)
            {
                PathNode placeholder = new PathNode();
                placeholder.location = node.location;
                placeholder.nodeType = NodeType.Empty;
                SetUpNodes.Add(placeholder);
            }
        }

        // Establish player space 
        PathNode pathPlayer = CreateNextNode(NodeType.PlayerSpace, 4, 1, false, ls(NodeType.Defensive, NodeType.Castle));
        SetUpNodes.Add(pathPlayer);

        playerSpace = new Vector3(pathPlayer.location.x * 6 + 3, 0, pathPlayer.location.y * 6 + 5);

        // FindNode returns a detached node when the cell below is absent; then nothing changes.
        FindNode(pathPlayer.location - Vector2.up).nodeType = NodeType.PlayerSpace;

        SetLobbies(pathPlayer.location);
        PlaceObstacles(countSmObstacle, countLgObstacle);
    }

    /// <summary>
    /// Tutorial map: a player cell at the origin, eight lobby cells, a further lobby ring making a
    /// 5x5 block, and a castle pulled toward +x.
    /// </summary>
    private void GenerateBabyMap()
    {
        // Attect to a starting point for navigation in the center of the screen.
        PathNode originNode = CreateNextNode(NodeType.PlayerSpace, 4, 1);
        SetUpNodes.Add(originNode);

        // position the player
        playerSpace = new Vector3(SetUpNodes[0].location.x * 6 + 3, 0, SetUpNodes[0].location.y * 6 + 5);

        // For each surrounding four cells place a collector
        List<PathNode> neighbors = SurroundingNodes(SetUpNodes[0].location, true, true);
        while (neighbors.Count > 0)
        {
            int theOne = Random.Range(0, neighbors.Count);
            PathNode placeholder = new PathNode();
            placeholder.location = neighbors[theOne].location;
            placeholder.nodeType = NodeType.Lobby;
            SetUpNodes.Add(placeholder);
            neighbors.RemoveAt(theOne);
        }

        // surround the newly created locations with empty space.
        int count = SetUpNodes.Count;
        for (int i = 0; i < count; i++)
        {
            List<PathNode> nextNeighbors = SurroundingNodes(SetUpNodes[i].location, true, true);
            foreach (PathNode node in nextNeighbors)
            {
                PathNode placeholder = new PathNode();
                placeholder.location = node.location;
                placeholder.nodeType = NodeType.Lobby;
                SetUpNodes.Add(placeholder);
            }
        }

        // Establish the castle to protect
        SetUpNodes.Add(CreateNextNode(NodeType.Castle, 4, 1, false, null, null, false, Towers.None, new Vector2(1, 0)));
    }
    #endregion

    #region Necessary Parts
    // Sends the parts of the map that have been created to the navigation script to assume the rest. walking paths are open
    private void SettlePathFinding()
    {
        // ClearAll runs first so nothing from an earlier level remains when the new nodes are
        // measured and settled.
        pathFinding = GetComponent<PathFinding>();
        pathFinding.ClearAll();
        pathFinding.FindDimensions(SetUpNodes);
        pathFinding.SettleGrounds(SetUpNodes);
    }

    // creates grounds based on the map previously designated.
    private void InstantiateFloor()
    {
        foreach (PathNode node in SetUpNodes)
        {
            // Gap cells are holes; they get no floor, and InstFullFloor treats them as open edges.
            if(node.nodeType != NodeType.Gap)
            {
                InstFullFloor(node);
            }
        }
    }

    // creates defenses based on the map nodes previously designated
    private void InstantiateDefenses()
    {
        foreach (PathNode node in SetUpNodes)
        {
            // The offset of 2.5 places the defence near the middle of the cell's 3x3 floor tiles,
            // which sit at offsets 0, 2 and 4.
            Vector3 setLocation = new Vector3(node.location.x * 6 + 2.5f, 0, node.location.y * 6 + 2.5f);

            if (node.nodeType == NodeType.Castle)
            {
                MapObjects.Add((GameObject)Instantiate(castle, setLocation, Quaternion.identity));
                Defenses newDef = MapObjects[MapObjects.Count - 1].GetComponent<Defenses>();
                newDef.Strength = node.Strength;
                MainGameController.Controller.defenses.Add(newDef);

                // Not added to MapObjects; parenting to the defence makes it go when the defence
                // is destroyed.
                GameObject holdingRangeNotice = (GameObject)Instantiate(rangeNotice, setLocation, Quaternion.identity);
                holdingRangeNotice.transform.parent = newDef.transform;
            }

            if (node.nodeType == NodeType.Defensive)
            {
                if (node.containedTowers == Towers.OneArrow)
                {
                    MapObjects.Add((GameObject)Instantiate(arrowTower, setLocation, Quaternion.identity));
                    Defenses newArcher = MapObjects[MapObjects.Count - 1].GetComponent<Defenses>();
                    newArcher.Strength = node.Strength;
                    MainGameController.Controller.defenses.Add(newArcher);

                    GameObject holdingRangeNotice = (GameObject)Instantiate(rangeNotice, setLocation, Quaternion.identity);
                    holdingRangeNotice.transform.parent = newArcher.transform;
                }

                if(node.containedTowers == Towers.OneCannon)
                {
                    MapObjects.Add((GameObject)Instantiate(cannonTower, setLocation, Quaternion.identity));
                    Defenses newArcher = MapObjects[MapObjects.Count - 1].GetComponent<Defenses>();
                    newArcher.Strength = node.Strength;
                    MainGameController.Controller.defenses.Add(newArcher);

                    GameObject holdingRangeNotice = (GameObject)Instantiate(rangeNotice, setLocation, Quaternion.identity);
                    holdingRangeNotice.transform.parent = newArcher.transform;
                }
            }

            // Add the connected fences to the nav nodes given to them
            if (node.nodeType != NodeType.Gap)
            {
                // Every non-Gap node, castles included, builds fences on each side it shares with
                // a castle.
                InstGate(node.location);
            }
        }
    }

    // simple instantiation of islands away from the play field with some positional randomization.
    private void InstantiateIslands()
    {
        // Reads the static bounds on PathFinding. Both level entry points call this after
        // SettlePathFinding.
        int islandDisplacment = 6;

        GameObject islandClone = (GameObject)Instantiate(island, new Vector3(PathFinding.bottomLeft.x - islandDisplacment, Random.Range(0, 4), PathFinding.bottomLeft.y + Random.Range(0, PathFinding.height)), Quaternion.identity);
        MapObjects.Add(islandClone);
        for (int i = 0; i < islandClone.transform.childCount; i++)
        { // Randomize grasses for those levels that you are currently on.
            // chunkTextures is indexed modulo grassTextures.Count, so it needs at least that many
            // entries.
            islandClone.transform.GetChild(i).renderer.material = chunkTextures[(int)Mathf.Floor((SaveContainer.PlayLevel / 5) % grassTextures.Count)];
        }

        islandClone = (GameObject)Instantiate(island, new Vector3(PathFinding.bottomLeft.x + PathFinding.width + islandDisplacment, Random.Range(0, 4), PathFinding.bottomLeft.y + Random.Range(0, PathFinding.height)), Quaternion.identity);
        MapObjects.Add(islandClone);
        for (int i = 0; i < islandClone.transform.childCount; i++)
        {
            islandClone.transform.GetChild(i).renderer.material = chunkTextures[(int)Mathf.Floor((SaveContainer.PlayLevel / 5) % grassTextures.Count)];
        }

        // This island sits below the play field in height as well as behind it.
        islandClone = (GameObject)Instantiate(island, new Vector3(PathFinding.bottomLeft.x + Random.Range(0, PathFinding.width), -islandDisplacment - Random.Range(0, 4), PathFinding.bottomLeft.y - islandDisplacment), Quaternion.identity);
        MapObjects.Add(islandClone);
        for (int i = 0; i < islandClone.transform.childCount; i++)
        {
            islandClone.transform.GetChild(i).renderer.material = chunkTextures[(int)Mathf.Floor((SaveContainer.PlayLevel / 5) % grassTextures.Count)];
        }

        islandClone = (GameObject)Instantiate(island, new Vector3(PathFinding.bottomLeft.x + Random.Range(0, PathFinding.width), Random.Range(0, 4), PathFinding.bottomLeft.y + islandDisplacment + PathFinding.height), Quaternion.identity);
        MapObjects.Add(islandClone);
        for (int i = 0; i < islandClone.transform.childCount; i++)
        {
            islandClone.transform.GetChild(i).renderer.material = chunkTextures[(int)Mathf.Floor((SaveContainer.PlayLevel / 5) % grassTextures.Count)];
        }
    }

    // Places down the spawn points for the enemies.
    private void SetLobbies(Vector2 playerSpace)
    {
        // Retypes up to five Empty cells, nearest to the player first. A retyped cell is no longer
        // Empty, so each pass finds the next nearest. The loop stops changing anything once no
        // Empty cell remains.
        for (int i = 0; i < 5; i++)
        {
            PathNode placement = SearchForSpawnPoints(playerSpace);
            if(placement != null)
                placement.nodeType = NodeType.Lobby;
        }
    }

    // creates the fences and gates for an individual gate node
    private void InstGate(Vector2 location)
    {
        List<PathNode> surroundingNodes = SurroundingNodes(location);

        foreach (PathNode node in surroundingNodes)
        {
            // Builds a wall on this cell's edge that faces the neighbouring castle, using the
            // castle's strength.
            if(node.nodeType == NodeType.Castle)
            {
                // Core swizzling:
                // offset base location, swizzler will help create an 1 size offset to the left -> rotates counter clockwise uses as offset base
                // Side swizzler will add a 1 > size offset to the right -> straight ahead
                Vector2 finalPlace = location - node.location;

                Vector3 startAdjust = new Vector3(finalPlace.x == -1 ? 5 : 0, 0, finalPlace.y == -1 ? 5 : 0);
                Vector3 sideAdjust = new Vector3(finalPlace.y == 0 ? 0 : 1, 0, finalPlace.x == 0 ? 0 : 1);
                Vector3 rot = Vector3.zero;
                Vector3 ninedegrot = Vector3.zero;
                Vector3 gaterot = Vector3.zero;

                if(finalPlace.x == 1)
                {
                    rot.y = 0;
                    ninedegrot.y = 0;
                    gaterot.y = 270;
                }
                else if(finalPlace.x == -1)
                {
                    rot.y = 180;
                    ninedegrot.y = 90;
                    gaterot.y = 180;
                }
                else if(finalPlace.y == 1)
                {
                    rot.y = 270;
                    ninedegrot.y = 180;
                    gaterot.y = 270;
                }
                else if (finalPlace.y == -1)
                {
                    rot.y = 90;
                    ninedegrot.y = 90;
                    gaterot.y = 0;
                }

                // rotates the first fence gate.
                MapObjects.Add((GameObject)Instantiate(fence, new Vector3(location.x * 6, 0, location.y * 6) + startAdjust, Quaternion.Euler(rot)));
                MapObjects[MapObjects.Count - 1].GetComponent<Fence>().Strength = node.Strength;

                // rotates the second fence gate.
                MapObjects.Add((GameObject)Instantiate(fence, new Vector3(location.x * 6, 0, location.y * 6) + startAdjust + sideAdjust, Quaternion.Euler(rot)));
                MapObjects[MapObjects.Count - 1].GetComponent<Fence>().Strength = node.Strength;

                // creates gate 
                MapObjects.Add((GameObject)Instantiate(gate, new Vector3(location.x * 6, 0, location.y * 6) + startAdjust + (sideAdjust * 2.5f), Quaternion.Euler(rot)));
                MapObjects[MapObjects.Count - 1].GetComponent<Defenses>().Strength = node.Strength;

                // builds the second half of the wall
                MapObjects.Add((GameObject)Instantiate(fence,new Vector3(location.x * 6, 0, location.y * 6) + startAdjust + (sideAdjust * 4), Quaternion.Euler(rot)));
                MapObjects[MapObjects.Count - 1].GetComponent<Fence>().Strength = node.Strength;

                MapObjects.Add((GameObject)Instantiate(fence,new Vector3(location.x * 6, 0, location.y * 6) + startAdjust + (sideAdjust * 5), Quaternion.Euler(rot)));
                MapObjects[MapObjects.Count - 1].GetComponent<Fence>().Strength = node.Strength;

                // close the walls when were not touching another wall.
                if (!Physics.CheckSphere(new Vector3(location.x * 6, .5f, location.y * 6) + startAdjust - sideAdjust, .4f, 65792))
                {
                    MapObjects.Add((GameObject)Instantiate(fenceCorner, new Vector3(location.x * 6, 0, location.y * 6) + startAdjust - sideAdjust, Quaternion.Euler(ninedegrot)));
                    MapObjects[MapObjects.Count - 1].GetComponent<Fence>().Strength = node.Strength;
                }
                if (!Physics.CheckSphere(new Vector3(location.x * 6, .5f, location.y * 6) + startAdjust + sideAdjust * 6, .4f, 65792))
                {
                    MapObjects.Add((GameObject)Instantiate(fenceCorner, new Vector3(location.x * 6, 0, location.y * 6) + startAdjust + sideAdjust * 6, Quaternion.Euler(gaterot)));
                    MapObjects[MapObjects.Count - 1].GetComponent<Fence>().Strength = node.Strength;
                }
            }
        }
    }

    /// <summary>
    /// Lays a 3x3 grid of 2-unit tiles for the cell. An outer tile becomes an edge tile when the
    /// neighbouring cell in its row or column direction is a Gap or not in the map.
    /// </summary>
    private void InstFullFloor(PathNode toInst)
    {
        // gather up neighbors nav nodes, to compare when placeing a floor
        List<PathNode> surroundingNodes = SurroundingNodes(toInst.location, false ,false, true);
        // choose what edge type we want to use
        GameObject edgeType = (SaveContainer.PlayLevel <= 2f || TutorialHandler.OnTutorial) ? singleBumper : edge;
        bool doReplace = SaveContainer.PlayLevel == 2f && !TutorialHandler.OnTutorial;

        // create standard 3x3 ground
        for (int i = 0; i <= 2; i++)
        {
            for (int k = 0; k <= 2; k++)
            {
                GameObject cloneMold = innerFloorTile;
                Vector2 xedge = new Vector2(i == 0 ? -1 : (i == 2 ? 1 : 0), 0);
                Vector2 zedge = new Vector2(0, k == 0 ? -1 : (k == 2 ? 1 : 0));

                Vector3 myLoc = new Vector3(toInst.location.x * 6 + i * 2, 0, toInst.location.y * 6 + k * 2);

                // check to see if any of the neighbors have a place in the edge cell colum or row
                if (i != 1 || k != 1)
                {
                    foreach (PathNode node in surroundingNodes)
                    {
                        if (node.location == toInst.location + zedge)
                        {
                            cloneMold = edgeFloorTile;
                            GenerateEdge(myLoc, zedge, edgeType, doReplace);
                        }
                        if (node.location == toInst.location + xedge)
                        {
                            cloneMold = edgeFloorTile;
                            GenerateEdge(myLoc, xedge, edgeType, doReplace);
                        }
                    }
                }

                GameObject tilePiece = (GameObject)Instantiate(cloneMold, myLoc, Quaternion.identity);

                if (cloneMold == edgeFloorTile)
                {
                    // The texture changes every five levels and cycles through the list. For
                    // example, level 12 with three textures gives index 2. The edge prefab must
                    // have two renderers at child path 0/0/0 and 0/0/1.
                    tilePiece.transform.GetChild(0).GetChild(0).GetChild(0).renderer.material = grassTextures[(int)Mathf.Floor((SaveContainer.PlayLevel / 5) % grassTextures.Count)];
                    tilePiece.transform.GetChild(0).GetChild(0).GetChild(1).renderer.material = chunkTextures[(int)Mathf.Floor((SaveContainer.PlayLevel / 5) % grassTextures.Count)];
                }
                else
                {
                    for (int j = 0; j < tilePiece.transform.childCount; j++)
                    { // Randomize grasses for those levels that you are currently on.
                        tilePiece.transform.GetChild(0).GetChild(0).renderer.material = grassTextures[(int)Mathf.Floor((SaveContainer.PlayLevel / 5) % grassTextures.Count)];
                    }
                }

                MapObjects.Add(tilePiece);
            }
        }
    }

    private void PlaceObjectsRandomly(GameObject objToPlace, PlacementDimensions objDimensions, int objCount, int avoidLayermask = 0)
    {
        // Spawn in objects if there is space
        for (int i = 0; i < objCount; i++)
        {
            Vector3? setLocationFromMethod = FindRandomPositionForObject(objDimensions, SetUpNodes, ls(NodeType.Lobby, NodeType.Empty), avoidLayermask);

            // A failed attempt is not retried, so fewer objects than objCount may appear.
            if (!setLocationFromMethod.HasValue) continue;

            MapObjects.Add((GameObject)Instantiate(objToPlace, setLocationFromMethod.Value, Quaternion.identity));
        }
    }

    /// <summary>
    /// Take the specified amounts and place obstacles randomly according to spawn rules.
    /// <param name="smallObstacleCount"> number of 1 x 1 tile obstacles</param>
    /// <param name="largeObstacleCount"> number of 2 x 2 tile obstacles</param>
    /// </summary>
    private void PlaceObstacles(int smallObstacleCount, int largeObstacleCount)
    {
        // Obstacles keep clear of obstacles, defences and fences already placed.
        int instCheckNotThese = LayerMask.GetMask("Obstacle", "Defense", "Fence");

        PlaceObjectsRandomly(smallObstacle, PlacementDimensions.Tile1x1, smallObstacleCount, instCheckNotThese);
        PlaceObjectsRandomly(largeObstacle, PlacementDimensions.Tile2x2, largeObstacleCount, instCheckNotThese);
    }

    // Generate an edge rotate based off location
    private void GenerateEdge(Vector3 location, Vector2 direction,  GameObject inEdgeType, bool doReplace)
    {
        Vector3 rot = Vector3.zero;
        if (direction.x == 1)
        {
            rot.y = 0;
        }
        else if (direction.x == -1)
        {
            rot.y = 180;
        }
        else if (direction.y == 1)
        {
            rot.y = 270;
        }
        else if (direction.y == -1)
        {
            rot.y = 90;
        }

        // if edge connects diagonally, or straight.
        int diag = (direction.x == 1 || direction.y == 1) ? 2 : 1;

        Vector3 adjLoc = location + new Vector3(direction.x * diag, 0, direction.y * diag);
        // Check if it doesn't collide with something else that started placing an edge
        if (!Physics.CheckSphere(adjLoc, .2f, 256))
        {
            GameObject tmp = (GameObject)Instantiate(inEdgeType, adjLoc, Quaternion.Euler(rot));
            Edge edg = tmp.GetComponent<Edge>();
            edg.doReplace = doReplace;
            MapObjects.Add(tmp);
        }
        // Duo version
        Vector3 adjLocA = location + new Vector3(direction.x * diag + (direction.x == 0 ? 1 : 0), 0, direction.y * diag + (direction.y == 0 ? 1 : 0));
        if (!Physics.CheckSphere(adjLocA, .2f, 256))
        {
            GameObject tmp = (GameObject)Instantiate(inEdgeType, adjLocA, Quaternion.Euler(rot));
            Edge edg = tmp.GetComponent<Edge>();
            edg.doReplace = doReplace;
            MapObjects.Add(tmp);
        }
    }

    /*
     * Following methods should be self explainatory by title and placement of break points.
     */

    private bool NodeSurroundedBy(PathNode mapCell, NodeType typeToCheck)
    {
        // With findEmpty the list holds only NotSet placeholders for unoccupied orthogonal cells.
        // True is therefore returned only when the list is empty, that is, when all four
        // orthogonal neighbours exist.
        List<PathNode> neighborNodes = SurroundingNodes(mapCell.location, true);
        bool result = true;
        foreach (PathNode node in neighborNodes)
        {
            result = result && (node.nodeType == typeToCheck);
        }
        return result;
    }

    // based on the parameters present, create a new node with special conditions tacked on.
    private PathNode CreateNextNode(NodeType type,
        int maxNeighbors = 4, 
        int minNeighbors = 1,
        bool preferNeighbors = false,
        List<NodeType> adjacentTo = null,
        List<NodeType> avoid = null,
        bool chasePrevious = false,
        Towers containedTowers = Towers.None,
        Vector2 prefDirection = default(Vector2),
        int strength = 0)
    {
        // Create a value for with which the paths will be valued.
        float currentValue = Mathf.NegativeInfinity;
        // Create a value for what location will be picked to be assigned.
        PathNode pickMe = new PathNode();
        pickMe.location = Vector2.zero;

        // Check all the current existing nodes
        foreach (PathNode node in SetUpNodes)
        {
            // Start byying off every node that doesn't have a map object attributed to it.
            List<PathNode> surroundingNodes = SurroundingNodes(node.location, true);
            // The same empty cell can be reached from several nodes. The chasePrevious bonus
            // depends on which node it was reached from.
            foreach (PathNode node1 in surroundingNodes)
            {
                //lets sort this stuff by neighbors
                List<PathNode> sneighbors = SurroundingNodes(node1.location);
                int neighborYes = NeighborsInList(sneighbors);
                int prefNaybor = 0;
                if(adjacentTo != null)
                {
                    prefNaybor = NeighborsInList(sneighbors, adjacentTo);
                }
                int badNaybors = 0;
                if(avoid != null)
                {
                    badNaybors = NeighborsInList(sneighbors, avoid);
                }

                // Load values up with the corner peices first.
                float localValue = Random.Range(0, 4);
                // Weights in order of strength: -10000 when fully enclosed, -500 over
                // maxNeighbors, -400 under minNeighbors, +300 for growing from previousNode, ±150
                // per preferred or avoided type, and +30 per neighbour when preferNeighbors is
                // set.
                if (neighborYes > maxNeighbors)
                {
                    localValue -= 500;
                }
                else if (neighborYes < minNeighbors)
                {
                    localValue -= 400;
                }
                if (chasePrevious && node.location == previousNode)
                {
                    localValue += 300;
                }
                if(prefDirection != default(Vector2))
                {
                    // Dot product with the preferred direction, times 5. For example,
                    // prefDirection (0,-1) adds 10 for a cell at y = -2 and subtracts 10 at y = 2.
                    localValue += ((node1.location.x * prefDirection.x)  + (node1.location.y * prefDirection.y)) * 5;
                }
                // Any number of preferred neighbours earns the bonus once, while each avoided
                // neighbour costs 150.
                localValue += (prefNaybor >= 1 ? 150 : 0);
                localValue -= badNaybors * 150;
                if (preferNeighbors)
                {
                    localValue += neighborYes * 30;
                }
                if(NodeSurroundedBy(node1, NodeType.Castle))
                {
                    localValue -= 10000;
                }

                // Pretty bare bones elimination function below, after that assign it to new node
                if (localValue > currentValue)
                {
                    currentValue = localValue;
                    pickMe = node1;
                }
            }
        }

        // setup the final node
        pickMe.nodeType = type;
        pickMe.containedTowers = containedTowers;
        // Callers that chase previous nodes rely on this update happening on every call.
        previousNode = pickMe.location;
        pickMe.Strength = strength;

        return pickMe;
    }

    // possibly uneccessary method for search 
    private PathNode FindNode(Vector2 location)
    {
        foreach (PathNode possible in SetUpNodes)
        {
            if (possible.location == location)
            {
                return possible;
            }
        }
        // Never returns null. A miss yields a new node that is not in SetUpNodes.
        return new PathNode();
    }

    // create a list of nearyby nodes based off a nodal location
    private List<PathNode> SurroundingNodes(Vector2 location, bool findEmpty = false, bool diagCheck = false, bool findHole = false)
    {
        // Nearby control objects
        List<PathNode> surroundingNodes = new List<PathNode>();
        // future searchers to verify that the surrounding nodes are aimed at the right direction.
        List<Vector2> surrNodesChecker = new List<Vector2>();
        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                // Without diagCheck only the four orthogonal offsets are used. With it, all nine
                // offsets are used, including (0,0), which is the location itself.
                if (diagCheck || Mathf.Abs(x) + Mathf.Abs(y) == 1)
                {
                    surrNodesChecker.Add(new Vector2(x, y));
                }
            }
        }

        // walk through a control list for what needs to be found
        foreach (PathNode node in SetUpNodes)
        {
            if (surrNodesChecker.Count > 0)
            {
                foreach(Vector2 sNodeCheck in surrNodesChecker)
                {
                    if(node.location == location + sNodeCheck)
                    {
                        // && binds tighter than ||: plain mode returns every existing neighbour,
                        // findHole returns only Gap neighbours, and findEmpty returns none.
                        if (!findEmpty && !findHole|| (findHole && (node.nodeType == NodeType.Gap)))
                        {
                            surroundingNodes.Add(node);
                        }
                        // Removing the offset is followed straight away by break, so the loop
                        // never iterates the changed list. Each offset is matched by the first
                        // node at that spot.
                        surrNodesChecker.Remove(sNodeCheck);
                        break;
                    }
                }
            }
            else
            {
                // Every offset has been found, so the remaining nodes cannot match.
                break;
            }
        }

        // Offsets with no node become NotSet placeholders that are not added to SetUpNodes.
        if (findEmpty || findHole)
        {
            foreach (Vector2 remaining in surrNodesChecker)
            {
                PathNode val = new PathNode();
                val.location = location + remaining;
                val.nodeType = NodeType.NotSet;
                surroundingNodes.Add(val);
            }
        }

        return surroundingNodes;
    }

    // pick a random value in a list, optionally check for something that is probable to be in the list itself in each instance in the list, or not.
    private PathNode PickRandomFromList(List<PathNode> list, List<NodeType> typeToCheck = null)
    {
        List<PathNode> pickedNodes = new List<PathNode>();
        foreach (PathNode node in list)
        {
            if (typeToCheck == null || typeToCheck.Contains(node.nodeType))
            {
                pickedNodes.Add(node);
            }
        }
        // Returns null when no node has an accepted type. The list itself is not changed.
        if (pickedNodes.Count > 0)
        {
            int piece = Random.Range(0, pickedNodes.Count);
            return pickedNodes[piece];
        }
        return null;
    }

    // Find a random place in the map to place them, based off the general map bearing list.
    private Vector3 FindRandomLocation(float radius, List<PathNode> list, List<NodeType> fromType = null, int avoid = (1<<14))
    {
        Vector3 actLocation = Vector3.zero;

        int collider = LayerMask.GetMask("Obstacle", "Defense", "Fence");
        int bonusCheck = LayerMask.GetMask("Bonus");

        // Attempt to pick a random point 500 times and if nothing comes up return zero vector.
        for (int i = 0; i < 500; i++)
        {
            PathNode cell = PickRandomFromList(SetUpNodes, fromType);
            // The float overload is used here and the cast truncates. For example, radius 0.5
            // gives offsets 0..4 and radius 1.5 gives 1..4 on each axis.
            Vector3 offsets = new Vector3(radius - .5f + (int)Random.Range(0, 5 - (radius - .5f)), 0, radius - .5f + (int)Random.Range(0, 5 - (radius - .5f)));
            Vector3 adjLoc = new Vector3(cell.location.x * 6, 0, cell.location.y * 6);
            
            // Check if it doesn't collide with something else that
            if (!Physics.CheckSphere(adjLoc + offsets, radius, collider))
            {
                // The wider check with avoid is skipped when avoid is the Bonus mask.
                if (avoid == bonusCheck || !Physics.CheckSphere(adjLoc + offsets, radius + 3, avoid))
                {
                    actLocation = adjLoc + offsets;
                    break;
                }
            }
        }
        return actLocation;
    }

    // Find a random place in the map to place them, based off the general map bearing list.
    private Vector3? FindRandomPositionForObject(PlacementDimensions objDimensions, List<PathNode> list, List<NodeType> fromType = null, int avoid = (1 << 14))
    {
        // Makes one attempt. It returns null when no Lobby or Empty cell exists or when the random
        // spot is blocked.
        PathNode cell = PickRandomFromList(SetUpNodes, fromType);

        if (cell == null) return null;

        //for debug purposes, show where the rectangle draws
        if (Debug.isDebugBuild)
        {
            // Draws the chosen cell's 5x5 outline for 10000 seconds in development builds.
            float debugTimer = 10000;
            Vector3 subC = new Vector3(cell.location.x * 6, 0, cell.location.y * 6);
            Vector3 subA = subC + new Vector3(5, 0, 0);
            Vector3 subB = subA + new Vector3(0, 0, 5);
            Vector3 subD = subB + new Vector3(-5, 0, 0);
            Debug.DrawLine(subC, subA, Color.blue, debugTimer);
            Debug.DrawLine(subA, subB, Color.blue, debugTimer);
            Debug.DrawLine(subB, subD, Color.blue, debugTimer);
            Debug.DrawLine(subD, subC, Color.blue, debugTimer);
        }

        Vector3 baseLocation = new Vector3(cell.location.x * 6, 0, cell.location.y * 6);

        Vector3 adjustments = Vector3.zero;
        
        // adjust to the center of a cell based on its size.
        if (objDimensions == PlacementDimensions.Tile1x1)
        {
            adjustments = new Vector3(1, 0, 1);
        }
        else if (objDimensions == PlacementDimensions.Tile2x2)
        {
            adjustments = new Vector3(1.5f, 0, 1.5f);
        }

        Vector3 adjLoc = baseLocation + adjustments;
        
        // define the bounds that the object can spawn within.
        int minX = 0, maxX = 0, minY = 0, maxY = 0;
        if (objDimensions == PlacementDimensions.Tile1x1)
        {
            minX = 1;
            maxX = 4;
            minY = 1;
            maxY = 4;
        }
        
        if (objDimensions == PlacementDimensions.Tile2x2)
        {
            minX = 1;
            maxX = 3;
            minY = 1;
            maxY = 3;
        }

        float radius = 0;
        if (objDimensions == PlacementDimensions.Tile1x1)
        {
            radius = .5f;
        }
        else if (objDimensions == PlacementDimensions.Tile2x2)
        {
            radius = 1.0f;
        }

        // The integer overload excludes maxX and maxY. A 1x1 object therefore lands 2..4 units
        // into the cell and a 2x2 object 2.5..3.5 units, so each stays inside the cell.
        int actualX = UnityEngine.Random.Range(minX, maxX);
        int actualY = UnityEngine.Random.Range(minY, maxY);        

        Vector3 randomPosition = adjLoc + new Vector3(actualX, 0, actualY);

        if (Physics.CheckSphere(randomPosition, radius, avoid))
        {
            return null;
        }

        float checkingSphereRadius = 1.5f;
            
        int defenseLayerMask = LayerMask.GetMask("Fence", "Defense");
        
        // Keeps a 1.5-unit gap from fences and defences in addition to the object's own radius.
        if (Physics.CheckSphere(randomPosition, checkingSphereRadius, defenseLayerMask))
        {
            return null;
        }
     
        // return a value if it hits
        return randomPosition;
    }

    // Count the number of types in a list
    private int NeighborsInList(List<PathNode> list, List<NodeType> toCheck = null)
    {
        int count = 0;
        foreach (PathNode node in list)
        {
            if(toCheck != null)
            {
                if (toCheck.Contains(node.nodeType))
                    count++;
            }
            else
            {
                if (node.nodeType != NodeType.NotSet)
                    count++;
            }
        }
        return count;
    }

    // util list creation methods
    private List<NodeType> ls(NodeType toList)
    {
        return new List<NodeType> { toList };
    }

    private List<NodeType> ls(NodeType listOne, NodeType listTwo)
    {
        return new List<NodeType> { listOne, listTwo };
    }

    private List<NodeType> ls(NodeType listOne, NodeType listTwo, NodeType listThree)
    {
        return new List<NodeType> { listOne, listTwo, listThree };
    }

    private List<NodeType> ls(NodeType element1, NodeType element2, NodeType element3, NodeType element4)
    {
        return new List<NodeType>{element1, element2, element3, element4};
    }

    // helpers towards the generation of special rules but the way the code is written it's difficultt to provide values
    // that are susceptible to changes by designers hence this method is depreciated.
    private int GetLevelGenValue(int Base, int Max, int MaxAt)
    {
        // Rises linearly from Base and reaches Max at level MaxAt, then is capped. For example,
        // Base 2, Max 6 and MaxAt 8 at level 4 give 2 + floor(4/8 * 4) = 4.
        int values = Base;
        if (Base != Max)
        {
            values += Mathf.FloorToInt(((float)(Max - Base) / (float)MaxAt) * SaveContainer.PlayLevel);
        }

        values = Mathf.Min(values, Max);
        return values;
    }

    // Searches for the empty cell that lies nearest to the player space.
    private PathNode SearchForSpawnPoints(Vector2 playerLocation) {
        PathNode returnValue = null;
        float nearestDistance = Mathf.Infinity;

        foreach (PathNode node in SetUpNodes)
        {
            if (node.nodeType == NodeType.Empty)
            {
                float distance = Vector2.Distance(node.location, playerLocation);
                // Strict comparison, so of equally near cells the first one in SetUpNodes wins.
                if (distance < nearestDistance)
                {
                    returnValue = node;
                    nearestDistance = distance;
                }
            }
        }

        return returnValue;
    }
    #endregion
}
