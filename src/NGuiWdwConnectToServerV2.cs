/*
 * Shows a browser of game servers reported by the Steam master server, sorted into six tabs with a
 * live count for each. Users can filter rows by server name, sort by a column, page through them
 * 22 rows at a time and connect. OnEnable registers the found and details callbacks and starts a
 * refresh. Each reported server is stored once, keyed by its hash, and tab counts are adjusted;
 * changes only set a dirty flag, and OnGUI later rebuilds the visible page by filtering, sorting
 * and slicing. Selecting a row fills the IP and port fields and asks for details, which fill the
 * right-hand property panel. Connecting checks EAC and password before handing off to the
 * connection manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public class NGuiWdwConnectToServerV2 : MonoBehaviour, INGuiButtonOnClick
{
    /// <summary>
    /// Found once in Awake; used to close this window and to open the title menu and password
    /// windows by their enum names.
    /// </summary>
    private GUIWindowManager windowManager;

    /// <summary>
    /// The numeric values double as column indices for GetColumnText and GetColumnIcon, and as the
    /// value stored in sortColumn. Favorite is index 9, which is why a server row reports 10
    /// columns while only 9 sort toggles exist.
    /// </summary>
    public enum EnumColumns
    {
        ServerName,
        World,
        Password,
        EAC,
        ZombiesRun,
        Difficulty,
        Feral,
        Players,
        Ping,
        Favorite
    }

    /// <summary>
    /// The numeric values index NGUIServerListCounts and NGUINumServers, and are compared with the
    /// toolbar's SelectedIdx. The order must stay the same as the order in which Awake adds the
    /// toolbar actions and count labels.
    /// </summary>
    public enum EnumServerLists
    {
        Standard,
        Modded,
        Peer,
        Friends,
        History,
        LAN
    }

    private NGuiActionList NGUIRightActionList;
    private NGuiActionList NGUILeftActionList;
    private NGuiActionList NGUIPageActionList;
    private NGuiActionList NGUIToolbarActionList;

    private UILabel NGUICurrentServerListLabel;
    private UILabel NGUICurrentServerNameLabel;
    private UILabel NGUICurrentServerDescriptionLabel;
    private UILabel NGUICurrentServerWebsiteLabel;
    private NGuiButtonWWW NGUICurrentServerWebsiteURL;

    /// <summary>
    /// One count label per EnumServerLists entry, filled from NGUIServerListCounts by index in
    /// setListCounts.
    /// </summary>
    private UILabel[] NGUINumServers;
    /// <summary>
    /// Zero-based page number shown on the first of the five page buttons; the buttons form a
    /// sliding window starting here.
    /// </summary>
    private int pageOffset;
    /// <summary>
    /// Zero-based absolute page being shown; OnGUI starts the slice at currentPage * ROW_COUNT.
    /// </summary>
    private int currentPage;

    /// <summary>
    /// Dirty flag for the server list. It is set by many paths and cleared only by OnGUI when it
    /// rebuilds the rows.
    /// </summary>
    private bool bRefreshLeftActionList;
    /// <summary>
    /// Realtime of the last list rebuild, used by OnGUI to allow at most one rebuild every 0.2
    /// seconds.
    /// </summary>
    private float lastUpdateTime;

    private UIInput NGUIIPInput;
    private UIInput NGUIPortInput;
    private UIInput NGUIFilterNameInput;
    private UIButton NGUIConnectButton;
    /// <summary>
    /// Set while setCurrentServerInfo writes the IP and port fields, so that onAddressOrPortChanged
    /// does not clear the selection that is being made.
    /// </summary>
    private bool bTextChangeGuard;

    private UIButton NGUIFavoriteButton;

    private Transform NeedEACPopup;
    private Transform btnPassSubmit;
    private Transform refreshButton;

    /// <summary>
    /// Indexed in EnumColumns order 0 to 8; Favorite has no toggle.
    /// </summary>
    private UIToggle[] NGUIColumnSortToggles;
    /// <summary>
    /// After sortByColumn picks a column, at most one of the string and integer sort functions is
    /// non-null; both are null when no column sort is active.
    /// </summary>
    private Func<NGUIServerItemAction, string> sortByStringFunc;
    private Func<NGUIServerItemAction, int> sortByIntegerFunc;
    /// <summary>
    /// Default order for the History tab, used only when neither column sort function is set.
    /// </summary>
    private Func<NGUIServerItemAction, int> sortOrderFunc;
    /// <summary>
    /// Drives the refresh button's pulsing and its tooltip. Update clears it once the master-server
    /// client stops refreshing.
    /// </summary>
    private bool bRefreshingServerLists;

    /// <summary>
    /// Maps keys of GetDisplayValues to the labels shown in the right panel. Awake makes one
    /// property row per entry, and setSelectedServerPropertiesFromGameServerInfo walks this same
    /// dictionary, which is never changed after construction, so row i lines up with entry i.
    /// </summary>
    private readonly Dictionary<string, string> nameHash = new Dictionary<string, string>
    {
        { "CurrentServerTime", "服务器时间" },
        { "GameName", "游戏种子" },
        { "DayNightLength", "24小时循环" },
        { "DayLightLength", "白天时长" },
        { "BlockDurabilityModifier", "方块耐久" },
        { "CraftTimer", "制作速度" },
        { "LootTimer", "拾取速度" },
        { "AirDropFrequency", "空投" },
        { "LootAbundance", "拾取物品数量" },
        { "LootRespawnDays", "物品刷新时间" },
        { "DropOnDeath", "死亡掉落" },
        { "DropOnQuit", "退出掉落" },
        { "EnemySenseMemory", "敌人记忆" },
        { "EnemySpawnMode", "敌人刷新" },
        { "MaxSpawnedZombies", "最大丧尸活动" },
        { "MaxSpawnedAnimals", "最大动物活动" },
        { "BuildCreate", "作弊模式" },
        { "LandClaimSize", "领地大小" },
        { "LandClaimDeadZone", "宣告禁区" },
        { "LandClaimExpiryTime", "领地时长" },
        { "LandClaimDecayMode", "衰退模式" },
        { "LandClaimOnlineDurabilityModifier", "在线宣告生命值" },
        { "LandClaimOfflineDurabilityModifier", "离线宣告生命值" }
    };

    /// <summary>
    /// One count per EnumServerLists entry. A server that matches several tabs is counted in each
    /// of them.
    /// </summary>
    private int[] NGUIServerListCounts = new int[6];
    /// <summary>
    /// One row action per server, keyed by GameServerInfo.GetHashCode, so a repeated report of the
    /// same server is merged instead of added.
    /// </summary>
    private Dictionary<int, NGUIServerItemAction> NGUIServerItemHash = new Dictionary<int, NGUIServerItemAction>();
    /// <summary>
    /// Rows per page. Awake creates this many empty rows, and OnGUI fills exactly this many.
    /// </summary>
    private const int ROW_COUNT = 22;
    private int numPages = 1;
    private bool bAscendingSort = true;
    /// <summary>
    /// -1 means no column sort. sortByColumn compares against this value to flip the direction when
    /// the same header is clicked twice.
    /// </summary>
    private int sortColumn = -1;

    /// <summary>
    /// Named row predicates that OnGUI applies one after another, so a row must pass all of them;
    /// this class only uses the "GameHost" key.
    /// </summary>
    private Dictionary<string, Func<NGUIServerItemAction, bool>> NGUIServerFilters = new Dictionary<string, Func<NGUIServerItemAction, bool>>();

    /// <summary>
    /// Every child path looked up here must exist in the window's hierarchy, because Transform.Find
    /// returns null and the chained GetComponent call would then throw.
    /// </summary>
    protected void Awake()
    {
        windowManager = (GUIWindowManager)FindObjectOfType(typeof(GUIWindowManager));

        NGUICurrentServerListLabel = transform.Find("PanelLeft/PanelTop/lblServerList").GetComponent<UILabel>();
        NGUICurrentServerNameLabel = transform.Find("PanelRight/PanelTop/lblServerName").GetComponent<UILabel>();
        NGUICurrentServerDescriptionLabel = transform.Find("PanelRight/PanelTop/lblServerDescription").GetComponent<UILabel>();
        NGUICurrentServerWebsiteLabel = transform.Find("PanelRight/PanelBottom/btnWeblink").GetComponent<UILabel>();
        NGUICurrentServerWebsiteURL = transform.Find("PanelRight/PanelBottom/btnWeblink").GetComponent<NGuiButtonWWW>();

        NGUILeftActionList = transform.Find("PanelLeft/btnlstServers").GetComponent<NGuiActionList>();
        NGUIRightActionList = transform.Find("PanelRight/btnlstProperties").GetComponent<NGuiActionList>();

        NGUIToolbarActionList = transform.Find("PanelLeft/PanelTop/btnlstToolbar").GetComponent<NGuiActionList>();
        // Toolbar positions must follow EnumServerLists, because OnGUI casts SelectedIdx to that
        // enum and addListCounts compares it with the enum values.
        NGUIToolbarActionList.Add(new NGuiAction("Test 1", "server_stock", true).SetTooltip("标准服务器").SetSelectActionDelegate(onSwitchToStandardServers));
        NGUIToolbarActionList.Add(new NGuiAction("Test 2", "server_modded", true).SetTooltip("MOD服务器").SetSelectActionDelegate(onSwitchToModServers));
        NGUIToolbarActionList.Add(new NGuiAction("Test 3", "server_peer", true).SetTooltip("P2P游戏").SetSelectActionDelegate(onSwitchToPeerServers));
        NGUIToolbarActionList.Add(new NGuiAction("Test 4", "server_friends", true).SetTooltip("在线好友").SetSelectActionDelegate(onSwitchToFriendServers));
        NGUIToolbarActionList.Add(new NGuiAction("Test 5", "server_history", true).SetTooltip("历史及收藏").SetSelectActionDelegate(onSwitchToHistoryServers));
        NGUIToolbarActionList.Add(new NGuiAction("Test 6", "server_lan", true).SetTooltip("本地服务器").SetSelectActionDelegate(onSwitchToLANServers));
        NGUIToolbarActionList.Reposition();

        // Label slots follow EnumServerLists: Standard, Modded, Peer, Friends, History, LAN.
        NGUINumServers = new UILabel[6];
        NGUINumServers[0] = transform.Find("PanelLeft/PanelTop/lblCntStock").GetComponent<UILabel>();
        NGUINumServers[1] = transform.Find("PanelLeft/PanelTop/lblCntModded").GetComponent<UILabel>();
        NGUINumServers[2] = transform.Find("PanelLeft/PanelTop/lblCntPeer").GetComponent<UILabel>();
        NGUINumServers[3] = transform.Find("PanelLeft/PanelTop/lblCntFriends").GetComponent<UILabel>();
        NGUINumServers[4] = transform.Find("PanelLeft/PanelTop/lblCntHistory").GetComponent<UILabel>();
        NGUINumServers[5] = transform.Find("PanelLeft/PanelTop/lblCntLAN").GetComponent<UILabel>();

        NGUIPageActionList = transform.Find("PanelLeft/PanelBottom/btnlstPages").GetComponent<NGuiActionList>();
        // Each page button passes its position 0 to 4, and onSwitchToPageServers adds pageOffset
        // to get the absolute page.
        NGUIPageActionList.Add(new NGuiAction("1", null, true).SetSelectActionDelegate(onSwitchToPage1Servers));
        NGUIPageActionList.Add(new NGuiAction("2", null, true).SetSelectActionDelegate(onSwitchToPage2Servers));
        NGUIPageActionList.Add(new NGuiAction("3", null, true).SetSelectActionDelegate(onSwitchToPage3Servers));
        NGUIPageActionList.Add(new NGuiAction("4", null, true).SetSelectActionDelegate(onSwitchToPage4Servers));
        NGUIPageActionList.Add(new NGuiAction("5", null, true).SetSelectActionDelegate(onSwitchToPage5Servers));

        // Only the first page button starts enabled; setNumPages enables the rest once a filtered
        // item count is known.
        NGUIPageActionList.Actions[1].SetEnabled(false);
        NGUIPageActionList.Actions[2].SetEnabled(false);
        NGUIPageActionList.Actions[3].SetEnabled(false);
        NGUIPageActionList.Actions[4].SetEnabled(false);

        UIButton back = transform.Find("PanelLeft/PanelBottom/btnBack").GetComponent<UIButton>();
        back.onClick.Add(new EventDelegate(OnBackButtonClick));
        NGuiEventListener.Get(back.gameObject).onTooltip = OnBackTooltip;

        refreshButton = transform.Find("PanelLeft/PanelBottom/btnRefresh");
        refreshButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(OnRefreshButtonClick));
        NGuiEventListener.Get(refreshButton.gameObject).onTooltip = OnRefreshTooltip;

        NGUIConnectButton = transform.Find("PanelLeft/PanelBottom/btnConnect").GetComponent<UIButton>();
        NGUIConnectButton.onClick.Add(new EventDelegate(OnConnectButtonClick));
        NGuiEventListener.Get(NGUIConnectButton.gameObject).onTooltip = OnConnectTooltip;

        NGUIFavoriteButton = transform.Find("PanelRight/PanelBottom/btnFavorites").GetComponent<UIButton>();
        NGUIFavoriteButton.onClick.Add(new EventDelegate(OnFavoriteButtonClick));
        // Stays disabled until a server is selected in setCurrentServerInfo; clearSelectedServer
        // disables it again.
        NGUIFavoriteButton.enabled = false;
        NGuiEventListener.Get(NGUIFavoriteButton.gameObject).onTooltip = OnFavoriteTooltip;

        NGUIColumnSortToggles = new UIToggle[9];
        NGUIColumnSortToggles[0] = transform.Find("PanelLeft/PanelTop/btnSortForServerName").GetComponent<UIToggle>();
        NGUIColumnSortToggles[1] = transform.Find("PanelLeft/PanelTop/btnSortForWorldName").GetComponent<UIToggle>();
        NGUIColumnSortToggles[2] = transform.Find("PanelLeft/PanelTop/btnSortForLocked").GetComponent<UIToggle>();
        NGUIColumnSortToggles[3] = transform.Find("PanelLeft/PanelTop/btnSortForVAC").GetComponent<UIToggle>();
        NGUIColumnSortToggles[4] = transform.Find("PanelLeft/PanelTop/btnSortForRunning").GetComponent<UIToggle>();
        NGUIColumnSortToggles[5] = transform.Find("PanelLeft/PanelTop/btnSortForDifficulty").GetComponent<UIToggle>();
        NGUIColumnSortToggles[6] = transform.Find("PanelLeft/PanelTop/btnSortForFeral").GetComponent<UIToggle>();
        NGUIColumnSortToggles[7] = transform.Find("PanelLeft/PanelTop/btnSortForPlayers").GetComponent<UIToggle>();
        NGUIColumnSortToggles[8] = transform.Find("PanelLeft/PanelTop/btnSortForPing").GetComponent<UIToggle>();

        // Allowing no option lets clearFilters turn every sort toggle off at once.
        for (int i = 0; i < NGUIColumnSortToggles.Length; i++)
        {
            NGUIColumnSortToggles[i].optionCanBeNone = true;
        }

        // Each header routes to sortByColumn with its column; clicking the same header again
        // reverses the direction.
        transform.Find("PanelLeft/PanelTop/btnSortForDifficulty").GetComponent<UIButton>().onClick.Add(new EventDelegate(delegate {
            sortByColumn(EnumColumns.Difficulty);
        }));

        transform.Find("PanelLeft/PanelTop/btnSortForFeral").GetComponent<UIButton>().onClick.Add(new EventDelegate(delegate {
            sortByColumn(EnumColumns.Feral);
        }));

        transform.Find("PanelLeft/PanelTop/btnSortForPing").GetComponent<UIButton>().onClick.Add(new EventDelegate(delegate {
            sortByColumn(EnumColumns.Ping);
        }));

        transform.Find("PanelLeft/PanelTop/btnSortForPlayers").GetComponent<UIButton>().onClick.Add(new EventDelegate(delegate {
            sortByColumn(EnumColumns.Players);
        }));

        transform.Find("PanelLeft/PanelTop/btnSortForRunning").GetComponent<UIButton>().onClick.Add(new EventDelegate(delegate {
            sortByColumn(EnumColumns.ZombiesRun);
        }));

        transform.Find("PanelLeft/PanelTop/btnSortForServerName").GetComponent<UIButton>().onClick.Add(new EventDelegate(delegate {
            sortByColumn(EnumColumns.ServerName);
        }));

        transform.Find("PanelLeft/PanelTop/btnSortForVAC").GetComponent<UIButton>().onClick.Add(new EventDelegate(delegate {
            sortByColumn(EnumColumns.EAC);
        }));

        transform.Find("PanelLeft/PanelTop/btnSortForLocked").GetComponent<UIButton>().onClick.Add(new EventDelegate(delegate {
            sortByColumn(EnumColumns.Password);
        }));

        transform.Find("PanelLeft/PanelTop/btnSortForWorldName").GetComponent<UIButton>().onClick.Add(new EventDelegate(delegate {
            sortByColumn(EnumColumns.World);
        }));

        NGuiEventListener.Get(transform.Find("PanelLeft/PanelTop/btnSortForDifficulty").gameObject).onTooltip = OnDifficultyTooltip;
        NGuiEventListener.Get(transform.Find("PanelLeft/PanelTop/btnSortForFeral").gameObject).onTooltip = OnFeralTooltip;
        NGuiEventListener.Get(transform.Find("PanelLeft/PanelTop/btnSortForPing").gameObject).onTooltip = OnPingTooltip;
        NGuiEventListener.Get(transform.Find("PanelLeft/PanelTop/btnSortForPlayers").gameObject).onTooltip = OnPlayersTooltip;
        NGuiEventListener.Get(transform.Find("PanelLeft/PanelTop/btnSortForRunning").gameObject).onTooltip = OnRunningTooltip;
        NGuiEventListener.Get(transform.Find("PanelLeft/PanelTop/btnSortForServerName").gameObject).onTooltip = OnServerNameTooltip;
        NGuiEventListener.Get(transform.Find("PanelLeft/PanelTop/btnSortForVAC").gameObject).onTooltip = OnVACTooltip;
        NGuiEventListener.Get(transform.Find("PanelLeft/PanelTop/btnSortForLocked").gameObject).onTooltip = OnPasswordTooltip;
        NGuiEventListener.Get(transform.Find("PanelLeft/PanelTop/btnSortForWorldName").gameObject).onTooltip = OnWorldTooltip;

        NGUIIPInput = transform.Find("PanelLeft/PanelBottom/edtIP").GetComponent<UIInput>();
        // Both fields share one handler, which rechecks whether Connect is allowed after any edit.
        NGUIIPInput.onChange.Add(new EventDelegate(onAddressOrPortChanged));

        NGUIPortInput = transform.Find("PanelLeft/PanelBottom/edtPort").GetComponent<UIInput>();
        NGUIPortInput.onChange.Add(new EventDelegate(onAddressOrPortChanged));
        // Tab moves back and forth between the IP and port fields.
        NGUIIPInput.selectOnTab = NGUIPortInput.gameObject;
        NGUIPortInput.selectOnTab = NGUIIPInput.gameObject;

        NGUIFilterNameInput = transform.Find("PanelLeft/PanelTop/edtFilterServerName").GetComponent<UIInput>();
        NGUIFilterNameInput.onChange.Add(new EventDelegate(onFilterNameChanged));

        // eac popup
        NeedEACPopup = transform.Find("PanelLeft/pupNeedEAC");
        // The popup is shown when connecting to an EAC server while local anti-cheat is off; its
        // submit button reports back through NGuiButtonOnClick, which hides it.
        btnPassSubmit = NeedEACPopup.Find("btnPassSubmit");
        btnPassSubmit.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;

        // Creates one empty property row per label, in dictionary order, which the details display
        // depends on for lining rows up by index.
        foreach (string propertyName in nameHash.Values)
        {
            NGUIRightActionList.Add(new NGUIServerPropertyAction(propertyName, string.Empty));
        }

        // Favourites get int.MaxValue, so under OrderByDescending they come before every other
        // server. The rest follow in descending LastPlayedLinux order.
        sortOrderFunc = _action => _action.ServerInfo.IsFavorite ? int.MaxValue : _action.ServerInfo.LastPlayedLinux;
        // Pre-fills the list with ROW_COUNT placeholder rows so that OnGUI can replace each one by
        // index with SetAt.
        NGUILeftActionList.AddEmpty(ROW_COUNT);
    }

    protected void Start()
    {
    }

    protected void OnEnable()
    {
        // Clears the detail panel so nothing from an earlier session shows before a server is
        // selected.
        NGUICurrentServerNameLabel.text = string.Empty;
        NGUICurrentServerDescriptionLabel.text = string.Empty;
        NGUICurrentServerWebsiteLabel.text = string.Empty;
        NGUICurrentServerWebsiteURL.url = string.Empty;

        NGUIFilterNameInput.value = string.Empty;

        NGUIToolbarActionList.Select(0);

        // The server hash itself is emptied by OnDisable, so a reopened window starts with zero
        // counts and no rows.
        for (int i = 0; i < NGUIServerListCounts.Length; i++)
        {
            NGUIServerListCounts[i] = 0;
        }
	    
        foreach (UILabel label in NGUINumServers)
	    {
            label.text = "0";
        }

        // Callbacks are registered before RefreshList, so that servers reported by the refresh
        // reach onGameServerFoundCallback.
        Steam.Masterserver.Client.RegisterGameServerCallbacks(new GameServerFoundCallback(onGameServerFoundCallback), new GameServerDetailsCallback(onGameServerDetailsCallback));
        Steam.Masterserver.Client.RefreshList();

        bRefreshingServerLists = true;

        // Restores the address saved by OnDisable the last time the window closed with a valid
        // address.
        NGUIIPInput.value = GamePrefs.GetString(EnumGamePrefs.ConnectToServerIP);
        NGUIPortInput.value = GamePrefs.GetInt(EnumGamePrefs.ConnectToServerPort).ToString();

        // Resets only the column sort; the name filter was dropped in OnDisable and the filter
        // field was emptied above.
        clearFilters();
    }

    protected void OnDisable()
    {
        // Stops the master-server client and drops every stored server row, filter and property
        // value, so nothing carries over to the next OnEnable.
        Steam.Masterserver.Client.Disconnect();

        NGUIServerItemHash.Clear();
        NGUIServerFilters.Clear();
        
        foreach (NGuiAction action in NGUIRightActionList.Actions)
        {
            ((NGUIServerPropertyAction)action).ClearRowValue();
        }

        // The Connect button's enabled state is set by onAddressOrPortChanged from the IP and port
        // check, and here it decides whether the typed address is saved to GamePrefs.
        if (NGUIConnectButton.enabled)
        {
            GamePrefs.Set(EnumGamePrefs.ConnectToServerIP, NGUIIPInput.value);
            GamePrefs.Set(EnumGamePrefs.ConnectToServerPort, int.Parse(NGUIPortInput.value));
        }
    }

    protected void OnDestroy()
    {
    }

    /// <summary>
    /// The same server can be reported more than once, for example from different source lists, and
    /// the hash identifies it. For a known server, counts are subtracted using the old flags, the
    /// details are merged, and counts are added using the new flags, so each tab counts the server
    /// at most once. Example: a server first seen as LAN has LAN = 1; if it is then reported as a
    /// favourite, subtracting sets LAN to 0, the merge sets both flags, and adding gives LAN = 1
    /// and History = 1.
    /// </summary>
    protected void onGameServerFoundCallback(GameServerInfo _gameServerInfo, ServerListSource _source)
    {
        int hashcode = _gameServerInfo.GetHashCode();
        if (NGUIServerItemHash.ContainsKey(hashcode))
        {
            // older server found, we need to merge details
            GameServerInfo existingServerInfo = NGUIServerItemHash[hashcode].ServerInfo;
            subtractListCounts(existingServerInfo);
            
            existingServerInfo.Merge(_gameServerInfo, _source);
            addListCounts(existingServerInfo);
        }
        else
        {
            // new server found
            
            NGUIServerItemAction action = new NGUIServerItemAction(_gameServerInfo);
            // Select fires for both selecting and deselecting, so only selection fills the address
            // fields. The closure holds the first reported instance, which is also the object that
            // later reports are merged into.
            action.SetSelectActionDelegate(delegate(bool selected) {
                if (selected)
                    setCurrentServerInfo(_gameServerInfo);
            });

            // A double-click fills the address fields and connects at once. OnConnectButtonClick
            // uses the selected row if there is one, and otherwise the IP and port just written.
            action.SetDoubleClickActionDelegate(delegate {
                setCurrentServerInfo(_gameServerInfo);
                OnConnectButtonClick();
            });
            
            // Keyed by the same hash that the lookup above uses.
            NGUIServerItemHash.Add(_gameServerInfo.GetHashCode(), action);

            addListCounts(_gameServerInfo);
        }
        
        // Count labels are refreshed after every report, whether new or merged.
        setListCounts();
    }

    /// <summary>
    /// Increments every tab count the server matches. Only a change to the visible tab marks the
    /// list dirty. setNumPages called without a count returns at once, so the page buttons are
    /// actually rebuilt later by OnGUI.
    /// </summary>
    private void addListCounts(GameServerInfo _serverInfo)
    {
        if (_serverInfo.IsDedicatedStock)
	    {
            NGUIServerListCounts[(int)EnumServerLists.Standard]++;
            if (NGUIToolbarActionList.SelectedIdx == (int)EnumServerLists.Standard)
            {
                setNumPages();
                bRefreshLeftActionList = true;
            }
	    }

        if (_serverInfo.IsDedicatedModded)
	    {
            NGUIServerListCounts[(int)EnumServerLists.Modded]++;
            if (NGUIToolbarActionList.SelectedIdx == (int)EnumServerLists.Modded)
            {
                setNumPages();
                bRefreshLeftActionList = true;
            }
	    }

        if (_serverInfo.IsPeerToPeer)
	    {
            NGUIServerListCounts[(int)EnumServerLists.Peer]++;
            if (NGUIToolbarActionList.SelectedIdx == (int)EnumServerLists.Peer)
            {
                setNumPages();
                bRefreshLeftActionList = true;
            }
	    }

        if (_serverInfo.IsFriends)
	    {
            NGUIServerListCounts[(int)EnumServerLists.Friends]++;
            if (NGUIToolbarActionList.SelectedIdx == (int)EnumServerLists.Friends)
            {
                setNumPages();
                bRefreshLeftActionList = true;
            }
	    }

        if (_serverInfo.IsFavoriteHistory)
	    {
            NGUIServerListCounts[(int)EnumServerLists.History]++;
            if (NGUIToolbarActionList.SelectedIdx == (int)EnumServerLists.History)
            {
                setNumPages();
                bRefreshLeftActionList = true;
            }
	    }

        if (_serverInfo.IsLAN)
	    {
            NGUIServerListCounts[(int)EnumServerLists.LAN]++;
            if (NGUIToolbarActionList.SelectedIdx == (int)EnumServerLists.LAN)
            {
                setNumPages();
                bRefreshLeftActionList = true;
            }
	    }
    }

    /// <summary>
    /// Mirror of addListCounts that only decrements. Both callers follow it with addListCounts,
    /// which handles the redraw.
    /// </summary>
    private void subtractListCounts(GameServerInfo _serverInfo)
    {
        if (_serverInfo.IsDedicatedStock)
	    {
		    NGUIServerListCounts[(int)EnumServerLists.Standard]--;
	    }

        if (_serverInfo.IsDedicatedModded)
	    {
            NGUIServerListCounts[(int)EnumServerLists.Modded]--;
	    }

        if (_serverInfo.IsPeerToPeer)
	    {
            NGUIServerListCounts[(int)EnumServerLists.Peer]--;
	    }

        if (_serverInfo.IsFriends)
	    {
            NGUIServerListCounts[(int)EnumServerLists.Friends]--;
	    }

        if (_serverInfo.IsFavoriteHistory)
	    {
            NGUIServerListCounts[(int)EnumServerLists.History]--;
	    }

        if (_serverInfo.IsLAN)
	    {
		    NGUIServerListCounts[(int)EnumServerLists.LAN]--;
	    }
    }

    /// <summary>
    /// Details replies can come for a server that is no longer selected; only a reply that matches
    /// the currently selected row updates the right panel, and any other reply is ignored.
    /// </summary>
    protected void onGameServerDetailsCallback(GameServerInfo _gameServerInfo, bool _success)
    {
        if (NGUILeftActionList.Selected != null)
        {
            if (_gameServerInfo.Equals(((NGUIServerItemAction)NGUILeftActionList.Selected).ServerInfo))
            {
                setSelectedServerPropertiesFromGameServerInfo(_gameServerInfo);
            }
        }
    }

    /// <summary>
    /// The list label shows the enum name in upper case, for example "HISTORY". Switching tabs
    /// drops the selection and returns the page window to its start before scheduling a rebuild.
    /// </summary>
    protected void onServerTypeClicked(EnumServerLists _eServerList)
    {
        NGUICurrentServerListLabel.text = _eServerList.ToString().ToUpper();
        clearSelectedServer();

        pageOffset = 0;
        NGUIPageActionList.Select(0);
        setNumPages();

        refreshLeftActionList();
    }

    /// <summary>
    /// Clears the column sort state and unchecks every sort toggle. The name filter in
    /// NGUIServerFilters is left as it is.
    /// </summary>
    private void clearFilters()
    {
        sortByIntegerFunc = null;
        sortByStringFunc = null;
        sortColumn = -1;

        foreach (UIToggle _toggleButton in NGUIColumnSortToggles)
        {
            _toggleButton.value = false;
        }
    }

    /// <summary>
    /// The five page handlers are called for both selection and deselection, and act only on
    /// selection.
    /// </summary>
    private void onSwitchToPage1Servers(bool _bSelected)
    {
        if (_bSelected)
        {
            onSwitchToPageServers(0);
        }
    }

    private void onSwitchToPage2Servers(bool _bSelected)
    {
        if (_bSelected)
        {
            onSwitchToPageServers(1);
        }
    }

    private void onSwitchToPage3Servers(bool _bSelected)
    {
        if (_bSelected)
        {
            onSwitchToPageServers(2);
        }
    }

    private void onSwitchToPage4Servers(bool _bSelected)
    {
        if (_bSelected)
        {
            onSwitchToPageServers(3);
        }
    }

    private void onSwitchToPage5Servers(bool _bSelected)
    {
        if (_bSelected)
        {
            onSwitchToPageServers(4);
        }
    }
    
    /// <summary>
    /// Moves to an absolute page and re-centres the five-button window around it, clamped to the
    /// available pages. Example with 10 pages and pageOffset 0, clicking the fourth button:
    /// currentPage = 3, pageOffset = max(1, 0) = 1, endPage = min(5, 9) = 5, pageOffset = max(0,
    /// min(1, 1)) = 1, so the buttons read 2 to 6. With 3 pages, clicking the third button gives
    /// endPage 2 and min(0, -2) = -2, so the offset is clamped to 0.
    /// </summary>
    private void onSwitchToPageServers(int _page)
    {
        if (currentPage != pageOffset + _page)
        {
            currentPage = pageOffset + _page;
            pageOffset = Utils.FastMax(currentPage - 2, 0);
	    
            int endPage = Utils.FastMin(currentPage + 2, numPages - 1);
            pageOffset = Utils.FastMax(0, Utils.FastMin(pageOffset, endPage - 4));
        
            // Without a count setNumPages returns at once. The OnGUI pass scheduled by the next
            // line calls it with the filtered count, which relabels the buttons and selects
            // currentPage - pageOffset.
            setNumPages();
            refreshLeftActionList();
        }
    }

    private void OnBackButtonClick()
    {
        // Closes this window before opening the title menu; the selection is then cleared.
        windowManager.Close(EnumNGUIWindow.ConnectToServer.ToString());
        windowManager.Open(EnumNGUIWindow.TitleMenu.ToString(), true, false);
        clearSelectedServer();
    }

    private void OnBackTooltip(GameObject go, bool show)
    {
        NGuiTooltip.ShowText(show ? "返回主菜单" : null);
    }

    /// <summary>
    /// Acts as a toggle. While a refresh is running it stops the refresh and keeps the current
    /// list. Otherwise it clears the column sort, empties the lists and counts, and starts a new
    /// refresh; the name filter is kept.
    /// </summary>
    private void OnRefreshButtonClick()
    {
        if (Steam.Masterserver.Client.IsRefreshing)
        {
            Steam.Masterserver.Client.StopRefreshing();
            bRefreshingServerLists = false;
            return;
        }

        clearFilters();
        resetServerLists();

        bRefreshingServerLists = true;
                
        Steam.Masterserver.Client.RefreshList();
    }

    private void OnRefreshTooltip(GameObject go, bool show)
    {
        // Shows the stop text while bRefreshingServerLists is set, and the refresh text otherwise.
        NGuiTooltip.ShowText(show ? (bRefreshingServerLists ? "停止刷新" : "重新刷新") : null);
    }

    /// <summary>
    /// Manual edits clear the selected row, so Connect then uses the typed address. TryParse leaves
    /// port at 0 when parsing fails, which keeps Connect disabled. Ports 1 to 65532 are accepted:
    /// "27015" with a non-empty IP enables the button, while "abc" or "0" disables it.
    /// </summary>
    private void onAddressOrPortChanged()
    {
        if (!bTextChangeGuard)
        {
            clearSelectedServer();
        }

        int port = -1;
        int.TryParse(NGUIPortInput.value, out port);
        NGUIConnectButton.enabled = NGUIIPInput.value.Length > 0 && port > 0 && port < 65533;
    }

    /// <summary>
    /// Acts only on the selected row; with no selection the click does nothing.
    /// </summary>
    private void OnFavoriteButtonClick()
    {
        if (NGUILeftActionList.Selected != null)
        {
            toggleFavorite(((NGUIServerItemAction)NGUILeftActionList.Selected).ServerInfo);
        }
    }

    // Sent up by the server row's favourite icon.
    private void SaveServerAsFavorite(GameServerInfo _serverInfo)
    {
        // Toggles only when the server is not yet a favourite, so repeated calls cannot flip it
        // back.
        if (!_serverInfo.IsFavorite)
        {
            toggleFavorite(_serverInfo);
        }
    }

    private void RemoveFavorite(GameServerInfo _serverInfo)
    {
        // Toggles only when the server is currently a favourite, the reverse of
        // SaveServerAsFavorite.
        if (_serverInfo.IsFavorite)
        {
            toggleFavorite(_serverInfo);
        }
    }

    /// <summary>
    /// Counts are subtracted before the flag flips and added again afterwards, so every tab whose
    /// flag depends on the favourite state stays in step. The new state is then passed to the
    /// master-server client, the list is repositioned, and the row widget is updated.
    /// </summary>
    private void toggleFavorite(GameServerInfo serverInfo)
    {
        subtractListCounts(serverInfo);
        serverInfo.IsFavorite = !serverInfo.IsFavorite;
        addListCounts(serverInfo);
        setListCounts();

        if (serverInfo.IsFavorite)
        {
            Steam.Masterserver.Client.AddFavorite(serverInfo, false);
        }
        else
        {
            Steam.Masterserver.Client.RemoveFavorite(serverInfo, false);
        }

        NGUILeftActionList.Reposition();
        showOnServerRow(serverInfo);
    }

    /// <summary>
    /// Updates the first MonoGameBrowserServerRow found under this window, including inactive ones;
    /// nothing happens if none exists.
    /// </summary>
    private void showOnServerRow(GameServerInfo _serverInfo)
    {
        MonoGameBrowserServerRow row = GetComponentInChildren<MonoGameBrowserServerRow>(true);
        if (row != null)
        {
            row.SetGameInfo(_serverInfo);
        }
    }

    private void OnFavoriteTooltip(GameObject go, bool show)
    {
        // With no selection the tooltip is always hidden; otherwise the text offers to add or to
        // remove, depending on IsFavorite.
        if (NGUILeftActionList.Selected != null)
        {
            GameServerInfo serverInfo = ((NGUIServerItemAction)NGUILeftActionList.Selected).ServerInfo;
            NGuiTooltip.ShowText(show ? (!serverInfo.IsFavorite ? "加入收藏" : "移除") : null);
        }
        else
        {
            NGuiTooltip.ShowText(null);
        }
    }

    private void OnConnectButtonClick()
    {
        GameServerInfo _gsi;

        if (NGUILeftActionList.Selected != null)
        {
            _gsi = ((NGUIServerItemAction)NGUILeftActionList.Selected).ServerInfo;
        }
        else
        {
            string text = NGUIIPInput.value;
            long result = 0;

            if (!long.TryParse(text.Replace(".", string.Empty), out result))
            {
                try
                {
                    IPHostEntry ip = Dns.GetHostEntry(text);
                    if (ip.AddressList.Length > 0)
                    {
                        text = ip.AddressList[0].ToString();
                    }
                    else
                    {
                        Log.Out("没有可用服务器");
                        return;
                    }
                }
                catch (SocketException e)
                {
                    // A SocketException from DNS is logged and the connect is abandoned, with
                    // nothing shown to the user.
                    Log.Out("未找到: \"" + text + "\": " + e.ToString());
                    return;
                }
            }
            
            // A server built from typed input carries only IP and port, so the EAC and password
            // checks below read its default values.
            _gsi = new GameServerInfo();
            _gsi.SetValue(GameInfoString.IP, text);
            _gsi.SetValue(GameInfoInt.Port, int.Parse(NGUIPortInput.value));
        }

        // Stored before the checks, because connectToServer reads it whether it is called directly
        // or later from the password window.
        ConnectionManager.Instance.LastGameServerInfo = _gsi;

        // Connecting is blocked only when the server needs EAC and local anti-cheat is off. In
        // that case only the popup is shown and LastGameServerInfo stays set.
        if (!EACModule.Instance.IsAntiCheatEnabled())
        {
            if (_gsi.GetValue(GameInfoBool.EACEnabled))
            {
                NeedEACPopup.gameObject.SetActive(true);
                return;
            }
        }

        // The password window gets any saved password and calls connectToServer with the entered
        // text on submit; its cancel delegate does nothing.
        if (_gsi.GetValue(GameInfoBool.IsPasswordProtected))
        {
            Transform passwordWindow = NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.ServerPassword);
            NGuiWdwServerPassword passwordScript = passwordWindow.GetComponent<NGuiWdwServerPassword>();

            windowManager.Open(EnumNGUIWindow.ServerPassword.ToString(), false, false);
            passwordScript.SetPasswordWindow(false, _gsi.GetPassword(), new Action<string>(connectToServer), delegate { });
        }
        else
        {
            connectToServer(string.Empty);
        }
    }

    private void OnConnectTooltip(GameObject go, bool show)
    {
        NGuiTooltip.ShowText(show ? "连接" : null);
    }

    /// <summary>
    /// Public so that the password window can call it back. It stops refreshing, saves the given
    /// password on the last server info, closes this window, and connects to that server.
    /// </summary>
    public void connectToServer(string _password)
    {
        Steam.Masterserver.Client.StopRefreshing();
        bRefreshingServerLists = false;

        if (ConnectionManager.Instance.LastGameServerInfo != null)
        {
            ConnectionManager.Instance.LastGameServerInfo.SavePassword(_password);
        }

        windowManager.Close(EnumNGUIWindow.ConnectToServer.ToString());
        ConnectionManager.Instance.Connect(ConnectionManager.Instance.LastGameServerInfo);
    }

    /// <summary>
    /// The guard stops the field writes from clearing the selection through onAddressOrPortChanged.
    /// The right panel is blanked here and filled later by onGameServerDetailsCallback when the
    /// asynchronous details request below returns.
    /// </summary>
    private void setCurrentServerInfo(GameServerInfo _serverInfo)
    {
        bTextChangeGuard = true;
        NGUIIPInput.value = _serverInfo.GetValue(GameInfoString.IP);
        NGUIPortInput.value = _serverInfo.GetValue(GameInfoInt.Port).ToString();
        bTextChangeGuard = false;
        NGUIFavoriteButton.enabled = true;

        setSelectedServerPropertiesFromGameServerInfo(null);
        showOnServerRow(_serverInfo);

        Steam.Masterserver.Client.GetGameServerInfo (_serverInfo);
    }

    /// <summary>
    /// Select(-1) deselects every row; the detail panel is blanked and the favourite button is
    /// disabled.
    /// </summary>
    private void clearSelectedServer()
    {
        NGUILeftActionList.Select(-1);
        setSelectedServerPropertiesFromGameServerInfo(null);
        NGUIFavoriteButton.enabled = false;
    }

    /// <summary>
    /// Forgets every server and zeroes the counts, then resets the page window and schedules a
    /// rebuild, which then shows empty rows.
    /// </summary>
    private void resetServerLists()
    {
        NGUIServerItemHash.Clear();

        for (int i = 0; i < NGUIServerListCounts.Length; i++)
        {
            NGUIServerListCounts[i] = 0;
        }

        pageOffset = 0;
        NGUIPageActionList.Select(0);
        setNumPages();
        refreshLeftActionList();
    }

    /// <summary>
    /// Copies the counts into the labels by index, so both arrays follow EnumServerLists order.
    /// </summary>
    private void setListCounts()
    {
        for (int i = 0; i < NGUINumServers.Length; i++)
        {
            NGUINumServers[i].text = NGUIServerListCounts[i].ToString();
        }
    }

    /// <summary>
    /// Stops the master-server refresh, picks the key function for the column and sets the other to
    /// null. A second click on the same column reverses the direction; a different column starts
    /// ascending. Example: Ping gives ascending, Ping again gives descending, then Players gives
    /// ascending. Favorite has no case, so its key functions stay unchanged.
    /// </summary>
    private void sortByColumn(EnumColumns _sortColumn)
    {
        Steam.Masterserver.Client.StopRefreshing();
        bRefreshingServerLists = false;

        switch (_sortColumn)
        {
            case EnumColumns.ServerName:
                sortByStringFunc = (_serverItem => _serverItem.ServerInfo.GetValue(GameInfoString.GameHost));
                sortByIntegerFunc = null;
                break;
            case EnumColumns.World:
                sortByStringFunc = (_serverItem => _serverItem.ServerInfo.GetValue(GameInfoString.LevelName));
                sortByIntegerFunc = null;
                break;
            case EnumColumns.Password:
                sortByStringFunc = null;
                // Booleans are mapped to 0 and 1, so an ascending sort puts servers without a
                // password first; the EAC column works the same way.
                sortByIntegerFunc = (_serverItem => (_serverItem.ServerInfo.GetValue(GameInfoBool.IsPasswordProtected)) ? 1 : 0);
                break;
            case EnumColumns.EAC:
                sortByStringFunc = null;
                sortByIntegerFunc = (_serverItem => (_serverItem.ServerInfo.GetValue(GameInfoBool.EACEnabled)) ? 1 : 0);
                break;
            case EnumColumns.ZombiesRun:
                sortByStringFunc = null;
                sortByIntegerFunc = (_serverItem => _serverItem.ServerInfo.GetValue(GameInfoInt.ZombiesRun));
                break;
            case EnumColumns.Difficulty:
                sortByStringFunc = null;
                sortByIntegerFunc = (_serverItem => _serverItem.ServerInfo.GetValue(GameInfoInt.GameDifficulty));
                break;
            case EnumColumns.Feral:
                sortByStringFunc = null;
                sortByIntegerFunc = (_serverItem => _serverItem.ServerInfo.GetValue(GameInfoInt.EnemyDifficulty));
                break;
            case EnumColumns.Players:
                sortByStringFunc = null;
                sortByIntegerFunc = (_serverItem => _serverItem.ServerInfo.GetValue(GameInfoInt.CurrentPlayers));
                break;
            case EnumColumns.Ping:
                sortByStringFunc = null;
                sortByIntegerFunc = (_serverItem => _serverItem.ServerInfo.GetValue(GameInfoInt.Ping));
                break;
        }

        if (sortColumn == (int)_sortColumn)
        {
            bAscendingSort = !bAscendingSort;
        }
        else
        {
            bAscendingSort = true;
        }
        
        sortColumn = (int)_sortColumn;
        pageOffset = 0;
        NGUIPageActionList.Select(0);
        refreshLeftActionList();
    }

    /// <summary>
    /// All labels are cleared first, so a null argument or a missing value leaves them empty.
    /// Property rows are matched to nameHash by position, and keys missing from GetDisplayValues
    /// clear their row.
    /// </summary>
    private void setSelectedServerPropertiesFromGameServerInfo(GameServerInfo _serverInfo)
    {
        NGUICurrentServerNameLabel.text = string.Empty;
        NGUICurrentServerDescriptionLabel.text = string.Empty;
        NGUICurrentServerWebsiteLabel.text = string.Empty;
        NGUICurrentServerWebsiteURL.url = string.Empty;

        if (_serverInfo != null)
        {
            NGUICurrentServerNameLabel.text = _serverInfo.GetValue(GameInfoString.GameHost);
            NGUICurrentServerDescriptionLabel.text = _serverInfo.GetValue(GameInfoString.ServerDescription);
            NGUICurrentServerWebsiteLabel.text = _serverInfo.GetValue(GameInfoString.ServerWebsiteURL);
            NGUICurrentServerWebsiteURL.url = _serverInfo.GetValue(GameInfoString.ServerWebsiteURL);

            Dictionary<string, string> properties = _serverInfo.GetDisplayValues();

            int iRow = 0;
            foreach (KeyValuePair<string, string> item in nameHash)
            {
                NGUIServerPropertyAction action = (NGUIServerPropertyAction)NGUIRightActionList.Actions[iRow];
                if (properties.ContainsKey(item.Key))
                {
                    if (item.Key.Equals("CurrentServerTime"))
                    {
                        // The value is parsed as a ulong world time and shown as days plus hours
                        // and minutes padded to two digits, using the format string below;
                        // ulong.Parse throws if the text is not a number.
                        ulong rawTime = ulong.Parse(properties[item.Key]);
                        action.SetRowValue(string.Format("{0}天, {1:00}:{2:00} ", GameUtils.WorldTimeToDays(rawTime), GameUtils.WorldTimeToHours(rawTime), GameUtils.WorldTimeToMinutes(rawTime)));
                    }
                    else
                    {
                        action.SetRowValue(properties[item.Key]);
                    }
                }
                else
                {
                    action.ClearRowValue();
                }

                iRow++;
            }

        }
        else
        {
            foreach (NGuiAction action in NGUIRightActionList.Actions)
            {
                ((NGUIServerPropertyAction)action).ClearRowValue();
            }
        }

        // Repositioned in both branches so the right list lays out again after its values change.
        NGUIRightActionList.Reposition();
    }

    /// <summary>
    /// Only marks the list dirty; OnGUI does the rebuild, so several calls in one frame lead to a
    /// single rebuild.
    /// </summary>
    private void refreshLeftActionList()
    {
        bRefreshLeftActionList = true;
    }

    protected void Update()
    {
        // The flag can only go from true to false here: it turns off as soon as the client stops
        // refreshing, and only the refresh paths turn it on.
        bRefreshingServerLists &= Steam.Masterserver.Client.IsRefreshing;
        TweenColor component = refreshButton.GetComponent<TweenColor>();
        // The button pulses in PingPong mode while refreshing and goes back to Once when
        // refreshing ends.
        component.style = bRefreshingServerLists ? UITweener.Style.PingPong : UITweener.Style.Once;
        if (bRefreshingServerLists)
        {
            component.duration = 1f;
            component.enabled = true;
        }
    }

    /// <summary>
    /// OnGUI can run several times per frame, so rebuilds are throttled to one per 0.2 seconds of
    /// real time. A throttled pass leaves the flag set and tries again on a later call. Each
    /// rebuild filters by tab, applies the name filters, sorts, and copies one page of rows.
    /// </summary>
    protected void OnGUI()
    {
        if (bRefreshLeftActionList)
        {
            if ((Time.realtimeSinceStartup - lastUpdateTime) > 0.2)
            {
                lastUpdateTime = Time.realtimeSinceStartup;
                bRefreshLeftActionList = false;

                // First item of the page; for example, zero-based page 2 starts at item 44.
                int currentIndex = currentPage * ROW_COUNT;

                // Without any sort, rows appear in the order the dictionary enumerates its values.
                List<NGUIServerItemAction> _actions = NGUIServerItemHash.Values.ToList<NGUIServerItemAction>();

                // Relies on the toolbar order matching EnumServerLists.
                EnumServerLists selectedList = (EnumServerLists)NGUIToolbarActionList.SelectedIdx;
                switch (selectedList)
                {
                    case EnumServerLists.Standard:
                        _actions = _actions.Where(_action => _action.ServerInfo.IsDedicatedStock).ToList();
                        break;
                    case EnumServerLists.Modded:
                        _actions = _actions.Where(_action => _action.ServerInfo.IsDedicatedModded).ToList();
                        break;
                    case EnumServerLists.Peer:
                        _actions = _actions.Where(_action => _action.ServerInfo.IsPeerToPeer).ToList();
                        break;
                    case EnumServerLists.Friends:
                        _actions = _actions.Where(_action => _action.ServerInfo.IsFriends).ToList();
                        break;
                    case EnumServerLists.History:
                        _actions = _actions.Where(_action => _action.ServerInfo.IsFavoriteHistory).ToList();
                        break;
                    case EnumServerLists.LAN:
                        _actions = _actions.Where(_action => _action.ServerInfo.IsLAN).ToList();
                        break;
                }

                // Each filter narrows the list further, so a row must pass every filter.
                foreach(Func<NGUIServerItemAction, bool> filter in NGUIServerFilters.Values)
                {
                    _actions = _actions.Where(filter).ToList();
                }


                // A column sort on the History tab replaces the favourites-first default order.
                if (selectedList == EnumServerLists.History && sortByIntegerFunc == null && sortByStringFunc == null)
                {
                    _actions = _actions.OrderByDescending(sortOrderFunc).ToList();
                }

                // Only one of the two sort functions can be non-null, so at most one of these
                // sorts runs after the History default.
                if (sortByIntegerFunc != null)
                {
                    if (bAscendingSort)
                    {
                        _actions = _actions.OrderBy(sortByIntegerFunc).ToList();
                    }
                    else
                    {
                        _actions = _actions.OrderByDescending(sortByIntegerFunc).ToList();
                    }
                }

                if (sortByStringFunc != null)
                {
                    if (bAscendingSort)
                    {
                        _actions = _actions.OrderBy(sortByStringFunc).ToList();
                    }
                    else
                    {
                        _actions = _actions.OrderByDescending(sortByStringFunc).ToList();
                    }
                }

                // Rows are compared by reference. The same action in the same slot is only
                // redrawn, a different one replaces it, and slots past the end of the list are set
                // to null, so a short last page shows blank rows.
                for (int i = 0; i < ROW_COUNT; i++)
                {
                    if (i + currentIndex < _actions.Count)
                    {
                        if (NGUILeftActionList.Actions[i] != _actions[i + currentIndex])
                        {
                            NGUILeftActionList.SetAt(i, _actions[i + currentIndex]);
                        }
                        else
                        {
                            NGUILeftActionList.Actions[i].UpdateUI();
                        }

                    }
                    else
                    {
                        NGUILeftActionList.SetAt(i, null);
                    }
                }

                NGUILeftActionList.Reposition();
                // Page buttons are sized from the filtered and sorted count, so they follow the
                // active tab and name filter.
                setNumPages(_actions.Count);
            }
        }
    }

    /// <summary>
    /// Returns at once when no count is given. Otherwise numPages = (n - 1) / ROW_COUNT + 1 using
    /// integer division that truncates toward zero: n = 45 gives 44 / 22 + 1 = 3, n = 22 gives 1,
    /// and n = 0 gives -1 / 22 = 0, plus 1, so an empty list still has one page.
    /// </summary>
    private void setNumPages(int _numServerItems = -1)
    {
        if (_numServerItems < 0)
        {
            return;
        }

        numPages = (_numServerItems - 1) / ROW_COUNT + 1;

        for (int i = 0; i < NGUIPageActionList.Count; i++)
        {
            // Buttons are numbered from pageOffset + 1, and only those inside numPages are
            // enabled.
            NGUIPageActionList.Actions[i].SetText(string.Format("{0}", pageOffset + i + 1));
            NGUIPageActionList.Actions[i].SetEnabled(pageOffset + i < numPages);
        }

        // Re-selects the button for currentPage inside the current window.
        NGUIPageActionList.Select(currentPage - pageOffset);
    }

    /// <summary>
    /// The six toolbar handlers run only on selection and pass their tab to onServerTypeClicked.
    /// </summary>
    private void onSwitchToStandardServers(bool _selected)
    {
        if (_selected)
        {
            onServerTypeClicked(EnumServerLists.Standard);
        }
    }

    private void onSwitchToModServers(bool _selected)
    {
        if (_selected)
        {
            onServerTypeClicked(EnumServerLists.Modded);
        }
    }

    private void onSwitchToPeerServers(bool _selected)
    {
        if (_selected)
        {
            onServerTypeClicked(EnumServerLists.Peer);
        }
    }

    private void onSwitchToFriendServers(bool _selected)
    {
        if (_selected)
        {
            onServerTypeClicked(EnumServerLists.Friends);
        }
    }

    private void onSwitchToHistoryServers(bool _selected)
    {
        if (_selected)
        {
            onServerTypeClicked(EnumServerLists.History);
        }
    }

    private void onSwitchToLANServers(bool _selected)
    {
        if (_selected)
        {
            onServerTypeClicked(EnumServerLists.LAN);
        }
    }

    private void OnDifficultyTooltip(GameObject go, bool show)
    {
        // The Difficulty column adds 1 to the stored value, so the numbers in this tooltip match
        // what the rows show.
        NGuiTooltip.ShowText(show ? "难度\n(1 = 最简单, 6 = 最难)" : null);
    }

    private void OnFeralTooltip(GameObject go, bool show)
    {
        NGuiTooltip.ShowText(show ? "野生丧尸" : null);
    }

    private void OnPingTooltip(GameObject go, bool show)
    {
        NGuiTooltip.ShowText(show ? "延迟" : null);
    }

    private void OnPlayersTooltip(GameObject go, bool show)
    {
        NGuiTooltip.ShowText(show ? "在线 / 最大" : null);
    }

    private void OnRunningTooltip(GameObject go, bool show)
    {
        NGuiTooltip.ShowText(show ? "丧尸\n(总是跑步, 总是走路, 跑步 @ 晚上 & 走路 @ 白天)" : null);
    }

    private void OnServerNameTooltip(GameObject go, bool show)
    {
        NGuiTooltip.ShowText(show ? "服务器名" : null);
    }

    private void OnVACTooltip(GameObject go, bool show)
    {
        NGuiTooltip.ShowText(show ? "EAC反作弊" : null);
    }

    private void OnPasswordTooltip(GameObject go, bool show)
    {
        NGuiTooltip.ShowText(show ? "需要密码" : null);
    }

    private void OnWorldTooltip(GameObject go, bool show)
    {
        NGuiTooltip.ShowText(show ? "世界名" : null);
    }

    /// <summary>
    /// Called through INGuiButtonOnClick. The only button wired to it in this class is the EAC
    /// popup's submit button, which hides the popup.
    /// </summary>
    public void NGuiButtonOnClick(Transform _t)
    {
        if (_t == btnPassSubmit)
        {
            NeedEACPopup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Matches names case-insensitively as substrings by lowering both sides. The lowered text is
    /// captured when the field changes; for example "pve" matches "My PvE Server". An empty field
    /// removes the filter. The page window is reset and a rebuild is scheduled.
    /// </summary>
    private void onFilterNameChanged()
    {
        if (NGUIFilterNameInput.value.Length > 0)
        {
            string filterText = NGUIFilterNameInput.value.ToLower();
            NGUIServerFilters["GameHost"] = delegate (NGUIServerItemAction _action) {
                return _action.ServerInfo.GetValue(GameInfoString.GameHost).ToLower().Contains(filterText);
            };
        }
        else
        {
            NGUIServerFilters.Remove("GameHost");
        }

        pageOffset = 0;
        NGUIPageActionList.Select(0);
        setNumPages();
        refreshLeftActionList();
    }

    /// <summary>
    /// A list row for one server. The row label is taken from GameHost when the row is created, and
    /// the column text and icons are read live from ServerInfo, which merges update.
    /// </summary>
    private class NGUIServerItemAction : NGuiAction
    {
        public GameServerInfo ServerInfo;

        public NGUIServerItemAction(GameServerInfo _serverInfo) : base(_serverInfo.GetValue(GameInfoString.GameHost), null, true)
        {
            ServerInfo = _serverInfo;
        }

        public override int GetColumnCount()
        {
            // One column per EnumColumns value, including Favorite.
            return 10;
        }

        public override string GetColumnText(int _col)
        {
            // A server that has not responded shows "?" in every text column; icons are not
            // affected by this.
            if (ServerInfo.IsNoResponse)
            {
                return "?";
            }

            if (_col == (int)EnumColumns.World)
            {
                return ServerInfo.GetValue(GameInfoString.LevelName);
            }

            if (_col == (int)EnumColumns.Difficulty)
            {
                // The stored difficulty is shifted up by one, so a stored 0 is shown as "1".
                int difficulty = ServerInfo.GetValue(GameInfoInt.GameDifficulty) + 1;
                return difficulty.ToString();
            }

            if (_col == (int)EnumColumns.Players)
            {
                return string.Format("{0} / {1}", ServerInfo.GetValue(GameInfoInt.CurrentPlayers), ServerInfo.GetValue(GameInfoInt.MaxPlayers));
            }

            if (_col == (int)EnumColumns.Ping)
            {
                return ServerInfo.GetValue(GameInfoInt.Ping).ToString();
            }

            // Columns not handled above have no text and return null.
            return null;
        }

        public override string GetColumnIcon(int _col)
        {
            if (_col == (int)EnumColumns.Password)
            {
                return ServerInfo.GetValue(GameInfoBool.IsPasswordProtected) ? "server_locked" : null;
            }

            if (_col == (int)EnumColumns.EAC)
            {
                return ServerInfo.GetValue(GameInfoBool.EACEnabled) ? "server_cheat" : null;
            }

            if (_col == (int)EnumColumns.ZombiesRun)
            {
                // 0 selects the default icon, 1 the always-run icon, and any other value the
                // never-run icon.
                int zombiesRun = ServerInfo.GetValue(GameInfoInt.ZombiesRun);
                if (zombiesRun == 0)
                {
                    return "server_z_default";
                }
                return zombiesRun == 1 ? "server_z_always_run" : "server_z_never_run";
            }

            if (_col == (int)EnumColumns.Feral)
            {
                // The feral icon appears only when EnemyDifficulty is exactly 1.
                return ServerInfo.GetValue(GameInfoInt.EnemyDifficulty) == 1 ? "server_feral" : null;
            }

            if (_col == (int)EnumColumns.Favorite)
            {
                return ServerInfo.IsFavorite ? "server_favorite" : null;
            }

            return null;
        }
    }

    /// <summary>
    /// A one-column row in the right panel. The row's name is the property label and its column
    /// text is the value. Both setters call UpdateUI, so the row redraws as soon as its value
    /// changes.
    /// </summary>
    private class NGUIServerPropertyAction : NGuiAction
    {
        private string rowValue;

        /// <summary>
        /// Built with EnumControls.None instead of the icon and flag used by the server rows.
        /// </summary>
        public NGUIServerPropertyAction(string _name, string _value) : base(_name, EnumControls.None)
        {
            rowValue = _value;
        }

        public override int GetColumnCount()
        {
            return 1;
        }

        public override string GetColumnText(int _col)
        {
            return rowValue;
        }

        public void ClearRowValue()
        {
            rowValue = string.Empty;
            UpdateUI();
        }

        public void SetRowValue(string _value)
        {
            rowValue = _value;
            UpdateUI();
        }
    }
}
