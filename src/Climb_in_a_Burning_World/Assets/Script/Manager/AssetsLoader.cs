/*
 * Loads the block and flammable prefabs of every matching scale and type, for both the normal and
 * the hero variant, into two dictionaries keyed by EnvironmentModel. The work is spread over
 * frames by a coroutine started in Awake, and the object survives scene loads. The getters return
 * the live dictionaries, which fill while loading runs, so readers should wait for DoneLoading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Created by LoadingSceneUI, kept across scenes
public class AssetsLoader : SingletonBehavior<AssetsLoader>
{
    public const int FOLDERS_PER_FRAME = 4;

    #region Private Field
    private Dictionary<EnvironmentModel, List<GameObject>> m_blockPrefabs = new Dictionary<EnvironmentModel, List<GameObject>>();
    private Dictionary<EnvironmentModel, List<GameObject>> m_flammablePrefabs = new Dictionary<EnvironmentModel, List<GameObject>>();
    #endregion

    #region Public Property
    public bool DoneLoading { get; private set; }
    #endregion

    #region Base MonoBehaviour Method
    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
        StartCoroutine(LoadAssets());
    }
    #endregion

    #region Method
    public Dictionary<EnvironmentModel, List<GameObject>> GetBlockPrefabs()
    {
        return m_blockPrefabs;
    }

    public Dictionary<EnvironmentModel, List<GameObject>> GetFlammablePrefabs()
    {
        return m_flammablePrefabs;
    }

    // Loads the same folders as FlammableManager.LoadAssets, a few per frame
    private IEnumerator LoadAssets()
    {
        int folderCount = 0;
        foreach (WorldScales scale in Utility.GetEnumValues<WorldScales>())
        {
            foreach (BlockType type in Utility.GetEnumValues<BlockType>())
            {
                if (!EnvironmentModel.IsScaleMatchType(scale, type))
                {
                    continue;
                }
                for (int i = 0; i < 2; i++)
                {
                    // Pass 0 loads the normal folders and pass 1 the hero folders of the same
                    // scale and type.
                    bool isHero = (i > 0);
                    EnvironmentModel environment = new EnvironmentModel(scale, type, isHero);
                    string scaleDir = environment.Scale.ToString() + "/";
                    string typeDir = environment.Type.ToString() + "/";
                    string heroDir = isHero ? FlammableManager.HERO_DIR : FlammableManager.NORMAL_DIR;
                    // The path is the root, then the scale folder, the hero or normal folder and
                    // the type folder; a folder with no prefabs stores an empty list rather than
                    // leaving the key out.
                    m_blockPrefabs[environment] = new List<GameObject>(Resources.LoadAll<GameObject>(FlammableManager.BLOCK_ROOT + scaleDir + heroDir + typeDir));
                    m_flammablePrefabs[environment] = new List<GameObject>(Resources.LoadAll<GameObject>(FlammableManager.FLAMMABLE_ROOT + scaleDir + heroDir + typeDir));
                    folderCount += 2;
                    // Each pass adds two folders, so with 4 per frame the coroutine yields after
                    // every hero pass: counts 2 and 4 fall in one frame, and 6 and 8 in the next.
                    if (folderCount % FOLDERS_PER_FRAME == 0)
                    {
                        yield return null;
                    }
                }
            }
        }
        DoneLoading = true;
    }
    #endregion
}
