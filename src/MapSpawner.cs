/*
 * Builds an endless track from pooled blocks. Each block type keeps a pool of deactivated
 * instances, and each new block is attached to the newest one and recorded at the front of a short
 * history whose oldest entry is deactivated. Pools are filled in Awake, so they exist when Start
 * attaches the first random block to the scene's start block.
 */
using UnityEngine;

public class MapSpawner : MonoBehaviour
{

    public static MapSpawner mapSpawner;

    [SerializeField]
    private BlockType[] blocksTypes;
    /// <summary>
    /// Holds the newest block first; its length is blocksCutoutCount.
    /// </summary>
    private Block[] lastBlocks;
    /// <summary>
    /// The value -1 matches no type, so the first random pick is never rejected as a repeat.
    /// </summary>
    private int lastBlockTypeId = -1;

    private Block playerBlock;
    [SerializeField]
    private Block startBlock;

    [SerializeField]
    private int blocksCutoutCount = 5;
    [SerializeField]
    private int maxRandomIterCount = 100;

    public Block PlayerBlock
    {
        get
        {
            return playerBlock;
        }

        set
        {
            playerBlock = value;
        }
    }

    private void OnEnable()
    {
        mapSpawner = this;
    }

    private void OnDisable()
    {
        mapSpawner = null;
    }

    private void Awake()
    {
        foreach (BlockType B in blocksTypes)
        {
            B.MakeAPool();
        }
    }

    private void Start()
    {
        lastBlocks = new Block[blocksCutoutCount];
        lastBlocks[0] = startBlock;

        GetAndAttachRandomBlock();

    }

    public void GetAndAttachBlockByID(int blocksTypeId)
    {
        BlockType blockType = blocksTypes[blocksTypeId];
        // Reuses a free pooled block other than the player's; the pool grows only when none is free.
        Block block = blockType.GetFreeBlock(playerBlock);
        block.transform.AttachToPoint(lastBlocks[0].transform);
        block.Activate();

        // Shifts the history one slot back. For example, with 5 slots [A,B,C,D,E] becomes
        // [N,A,B,C,D], and D, now in the last slot, is deactivated, so at most four blocks in the
        // history stay active.
        for (int i = lastBlocks.Length - 1; i > 0; i--)
        {
            lastBlocks[i] = lastBlocks[i - 1];
        }
        if (lastBlocks[lastBlocks.Length - 1] != null)
            lastBlocks[lastBlocks.Length - 1].Deactivate();

        lastBlocks[0] = block;
        lastBlockTypeId = blocksTypeId;

        // The newest block is also the one GetFreeBlock skips on the next call.
        playerBlock = block;
    }

    public void GetAndAttachBlockByName(string name)
    {
        for (int i = 0; i < blocksTypes.Length; i++)
        {
            if (blocksTypes[i].Name == name)
            {
                GetAndAttachBlockByID(i);
                return;
            }
        }
        // Unknown names only log; nothing is attached.
        Debug.Log("No block named " + '"' + name + '"');
    }

    /// <summary>
    /// Makes up to 101 random picks. A pick is used only if its type allows random spawning,
    /// differs from the last type, and passes its priority roll.
    /// </summary>
    public void GetAndAttachRandomBlock()
    {
        int i = 0;
        int rnd;
        do
        {
            rnd = Random.Range(0, blocksTypes.Length);
            if (blocksTypes[rnd].RandomSpawn)
                if (rnd != lastBlockTypeId)
                    if (blocksTypes[rnd].CanBeSpawnedBaseOnRandom())
                    {
                        GetAndAttachBlockByID(rnd);
                        return;
                    }
        }
        while (i++ < maxRandomIterCount);

        // The fallback spawns type 0 without checking its flags or whether it repeats the last
        // type.
        GetAndAttachBlockByID(0);
        Debug.Log(name + ": NO BLOCKS FIT NEEDED TYPE! " + blocksTypes[0].Name + " SPAWNED INSTEAD!");
    }


    [System.Serializable]
    public class BlockType
    {



        [SerializeField]
        private string name;
        [SerializeField]
        private Block block;
        [SerializeField]
        private int blocksPoolSize;
        private Block[] blocksPool;

        [SerializeField]
        private bool randomSpawn;
        [SerializeField, Range(0, 10), Tooltip("0 is 100% chance")]
        private int spawnPriority;

        public string Name
        {
            get
            {
                return name;
            }
        }

        public bool RandomSpawn
        {
            get
            {
                return randomSpawn;
            }
        }

        public void MakeAPool()
        {
            blocksPool = new Block[blocksPoolSize];

            for (int i = 0; i < blocksPoolSize; i++)
            {
                blocksPool[i] = CreateAndDeactivateBlock<Block>();
            }
        }

        /// <summary>
        /// Returns the first inactive block other than exc; if there is none, it grows the pool by
        /// one new instance and returns that.
        /// </summary>
        public Block GetFreeBlock(Block exc = null)
        {
            foreach (Block b in blocksPool)
                if (!b.IsActive && b != exc)
                    return b;
            blocksPool = AddBlock(blocksPool, CreateAndDeactivateBlock<Block>());
            return blocksPool[blocksPool.Length - 1];
        }

        private Block CreateAndDeactivateBlock<T>()
        {
            Block b = GameObject.Instantiate<GameObject>(block.gameObject).GetComponent<Block>();
            b.Deactivate();
            return b;
        }

        private Block[] AddBlock(Block[] array, Block b)
        {
            Block[] tempArr;

            tempArr = array;
            array = new Block[array.Length + 1];
            tempArr.CopyTo(array, 0);
            array[array.Length - 1] = b;



            return array;
        }

        /// <summary>
        /// Random.Range over ints excludes the maximum, so priority p gives a 1 in p chance; for
        /// example, p = 4 rolls 0 to 3 and needs 2. With 0 or 1 the roll is always 0 and matches,
        /// so spawning is certain.
        /// </summary>
        public bool CanBeSpawnedBaseOnRandom()
        {
            int rnd = Random.Range(0, spawnPriority);
            if (rnd == spawnPriority / 2)
                return true;
            else
                return false;

        }
    }
}
