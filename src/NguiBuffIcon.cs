/*
 * Shows a hover tooltip for a buff and, for HUD icons, fades the icon away. Hovering sets IsHover
 * and shows the buff name in the shared NGuiWdwInfoPopup singleton. CalcBuffValues then builds the
 * tooltip body from the buff's timer, stat modifiers and description. Update reruns it every frame
 * while hovered, so remaining times stay current. GetTimerString and GetTimerLeftString turn a
 * timer into text, returning null when there is none so callers drop the time part. The popup is
 * hidden when hover ends, when a hovered icon is disabled, or whenever the buff is null or
 * expired.
 */
using UnityEngine;

public class NguiBuffIcon : MonoBehaviour
{

    public Buff buff;
    /// <summary>
    /// When true, Awake looks up the two sprites and Update fades the icon and finally destroys it.
    /// </summary>
    public bool IsHudIcon = false;
    private GameManager gameManager = null;
    /// <summary>
    /// Set by OnHover; it gates the per-frame tooltip refresh and the hide on disable.
    /// </summary>
    private bool IsHover = false;

    private UISprite sBg;
    private UISprite sBuff;

    // Use this for initialization
    protected void Awake()
    {

        // Needed to reach the local player, whose stat objects identify each modifier's target.
        gameManager = FindObjectOfType(typeof(GameManager)) as GameManager;

        if ( IsHudIcon )
        {
            // The background sprite is a sibling named BuffBg under the same parent. Update uses
            // both sprites only when IsHudIcon is set.
            sBg = transform.parent.FindChild("BuffBg").GetComponent<UISprite>();
            sBuff = transform.GetComponent<UISprite>();
        }
    }

    /// <summary>
    /// Writes the header and content into the popup instead of returning them. Content uses NGUI
    /// color tags: [e9db68] opens a colored run and [-] closes it. Sections appear in order: buff
    /// timer, stat modifiers, description.
    /// </summary>
    protected void CalcBuffValues()
    {
        if ( buff == null ) return;

        string header = buff.Name;
        string content = string.Empty;

        // The total and remaining lines appear only for a real timer.
        if ( buff.Timer != null && buff.Timer != BuffTimer.Null )
        {
            content += "持续: " + GetTimerString( buff.Timer ) + "\n";
            content += "剩余: " + GetTimerLeftString( buff.Timer ) + "\n";
        }

        if ( buff.StatModifiers != null && !Utils.IsNullOrEmpty( buff.StatModifiers ) )
        {
        
            content += "[e9db68]状态[-]\n";
            string s;

            for ( int i = 0; i < buff.StatModifiers.Count; ++i )
            {
                // stat modifier one-by-one
                s = string.Empty;
                StatModifier _sm = buff.StatModifiers[ i ];

                // Each modifier gets its label by comparing its Stat with the player's stat
                // objects for equality. An unmatched stat leaves the label empty.
                EntityPlayer entityPlayer = gameManager.World.GetLocalPlayer(); // attempt to get player

                if ( buff.StatModifiers[ i ].Stat == entityPlayer.Stats.Health )
                {
                    s = "生命";
                }
                else if ( buff.StatModifiers[ i ].Stat == entityPlayer.Stats.Stamina )
                {
                    s = "耐力";
                }
                else if ( buff.StatModifiers[ i ].Stat == entityPlayer.Stats.Gassiness )
                {
                    s = "胀气";
                }
                else if ( buff.StatModifiers[ i ].Stat == entityPlayer.Stats.Sickness )
                {
                    s = "恶心";
                }
                else if ( buff.StatModifiers[ i ].Stat == entityPlayer.Stats.SpeedModifier )
                {
                    s = "移动速度";
                }
                else if ( buff.StatModifiers[ i ].Stat == entityPlayer.Stats.Wellness )
                {
                    s = "健康";
                }
                else if ( buff.StatModifiers[ i ].Stat == entityPlayer.Stats.CoreTemp )
                {
                    s = "体温";
                }
                else if ( buff.StatModifiers[ i ].Stat == entityPlayer.Stats.Food )
                {
                    s = "食物";
                }
                else if ( buff.StatModifiers[ i ].Stat == entityPlayer.Stats.Water )
                {
                    s = "水分";
                }


                // Null when the modifier has no timer, which selects the format without a time
                // part.
                string time = GetTimerString( buff.StatModifiers[ i ].Timer );
                if ( _sm.ClassId == EnumStatModifierClassId.StatModifierValueOT )
                {
                    StatModifierValueOT mod = _sm as StatModifierValueOT;
                    if ( time != null )
                         content += string.Format( "{0}: [e9db68]{1}每 {2} 秒 {3}点.[-]\n", new object[] { s, mod.Value, mod.Frequency, time } );
                    else content += string.Format( "{0}: [e9db68]{1}每 {2} 秒.[-]\n", s, mod.Value, mod.Frequency );
                }
                else if ( _sm.ClassId == EnumStatModifierClassId.StatModifierSetValue )
                {
                    StatModifierSetValue mod = _sm as StatModifierSetValue;
                    // Shows the set value as a change from the stat's original value, rounded half
                    // up. Value 75 over original 100 gives diff -25, floor(-25 + 0.5) = -25, shown
                    // as a 25% decrease. A zero result adds no line.
                    float diff = mod.Value - mod.Stat.OriginalValue;
                    int percent = Mathf.FloorToInt( (diff / mod.Stat.OriginalValue) * 100.0f + 0.5f );
                    if ( percent != 0 )
                    {
                        if ( time != null )
                        {
                            if ( percent >= 0 )
                                content += string.Format( "{0}: 增加 [e9db68]{1}% {2}.[-]\n", new object[] { s, percent, time } );
                            else content += string.Format( "{0}: 减少 [e9db68]{1}% {2}.[-]\n", new object[] { s, -percent, time } );
                        }
                        else
                        {
                            if ( percent >= 0 )
                                content += string.Format( "{0}: 增加 [e9db68]{1}%.[-]\n", new object[] { s, percent } );
                            else content += string.Format( "{0}: 减少 [e9db68]{1}%.[-]\n", new object[] { s, -percent } );
                        }
                    }
                }
                else if ( _sm.ClassId == EnumStatModifierClassId.StatModifierModifyValue )
                {
                    StatModifierModifyValue mod = _sm as StatModifierModifyValue;
                    // Value here is already the change, so it is divided by the original value
                    // directly. Value 20 over original 100 gives floor(20 + 0.5) = 20%.
                    int percent = Mathf.FloorToInt( ((mod.Value) / mod.Stat.OriginalValue) * 100.0f + 0.5f );
                    if ( percent != 0 )
                    {
                        if ( time != null )
                        {
                            if ( percent >= 0 )
                                content += string.Format( "{0}: 增加 [e9db68]{1}% {2}.[-]\n", new object[] { s, percent, time } );
                            else content += string.Format( "{0}: 减少 [e9db68]{1}% {2}.[-]\n", new object[] { s, -percent, time } );
                        }
                        else
                        {
                            if ( percent >= 0 )
                                content += string.Format( "{0}: 增加 [e9db68]{1}%.[-]\n", new object[] { s, percent } );
                            else content += string.Format( "{0}: 减少 [e9db68]{1}%.[-]\n", new object[] { s, -percent } );
                        }
                    }
                }
                else if ( _sm.ClassId == EnumStatModifierClassId.StatModifierMulValue )
                {
                    StatModifierMulValue mod = _sm as StatModifierMulValue;
                    // Same percentage formula as the modify branch, applied to the multiplier
                    // value.
                    int percent = Mathf.FloorToInt( (mod.Value / mod.Stat.OriginalValue) * 100.0f + 0.5f );
                    if ( percent != 0 )
                    {
                        if ( time != null )
                        {
                            if ( percent >= 0 )
                                content += string.Format( "{0}: 增加 [e9db68]{1}% {2}.[-]\n", new object[] { s, percent, time } );
                            else content += string.Format( "{0}: 减少 [e9db68]{1}% {2}.[-]\n", new object[] { s, -percent, time } );
                        }
                        else
                        {
                            if ( percent >= 0 )
                                content += string.Format( "{0}: 增加 [e9db68]{1}%.[-]\n", new object[] { s, percent } );
                            else content += string.Format( "{0}: 减少 [e9db68]{1}%.[-]\n", new object[] { s, -percent } );
                        }
                    }
                }
                else
                {
                    // Every class not matched above lands here and is formatted as a max modifier;
                    // classes other than StatModifierMax log a warning first.
                    if ( _sm.ClassId != EnumStatModifierClassId.StatModifierMax )
                        Log.Warning( "{0} is an unrecognized stat modifier type!", _sm.ClassId.ToString() );
                    StatModifierMax mod = _sm as StatModifierMax;
                    if ( time != null )
                         content += string.Format( "[e9db68]{1}最大 {0} {2}.[-]\n", s, mod.Value, time );
                    else content += string.Format( "[e9db68]{1}最大 {0}.[-]\n", s, mod.Value );
                }

                //append text before desc text
                string time_left = GetTimerLeftString( buff.StatModifiers[ i ].Timer );
                // A per-modifier remaining time is appended after that modifier's own line.
                if ( time_left != null )
                    content += string.Format( "[e9db68]时间剩余: {0}[-]\n", time_left );
            }
        }

        if ( !Utils.IsNullOrEmpty( buff.Description ) )
        {
            content += buff.Description + "\n";
        }

        // Written on each call, so while the icon is hovered Update overwrites the tooltip every
        // frame.
        SingletonMonoBehaviour<NGuiWdwInfoPopup>.Instance.Header = header;
        SingletonMonoBehaviour<NGuiWdwInfoPopup>.Instance.Content = content;

    }

    /// <summary>
    /// Treats 24000 units as a day and 1000 as an hour, showing days with one rounded tenth,
    /// otherwise hours. 50000 gives 2 days with 2000 left; floor(0.83 + 0.5) = 1, so 2.1 days. 2500
    /// gives 2 hours with 500 left; floor(5 + 0.5) = 5, so 2.5 hours.
    /// </summary>
    private string GetHoursDaysStringFromMinutes(int minutes)
    {

        int days = ( minutes / 24000 );
        minutes -= days * 24000;

        if ( days > 0 )
        {
            // From 22800 up the tenth would round to 10 and print as x.10, so the digit is capped
            // at 9.
            if ( minutes >= 22800 )
                return string.Format( "{0}.{1}天", days, 9 );

            return string.Format( "{0}.{1}天",
                days,
                (int)Mathf.Floor( minutes / 24000.0f * 10.0f + 0.5f ) );
        }


        int hours = minutes / 1000;
        minutes -= hours * 1000;

        // Same cap for hours: remainders of 950 and above would round to 10 tenths, and the check
        // returns 9 from 900 upward.
        if ( minutes >= 900 )
            return string.Format( "{0}.{1}小时", hours, 9 );

        return string.Format( "{0}.{1}小时",
            hours,
            (int)Mathf.Floor( minutes / 1000.0f * 10.0f + 0.5f ) );

    }

    private string GetTimerString( BuffTimer _timer )
    {

        if ( _timer == null || _timer == BuffTimer.Null ) return null;

        // Duration timers are shown in whole seconds, rounded half up. Any other timer is cast to
        // BuffTimerScheduled and shown as days or hours.
        bool isDuration = _timer is BuffTimerDuration;

        if ( isDuration )
        {
            return string.Format( "{0} 秒", Mathf.FloorToInt( ( _timer as BuffTimerDuration ).Duration + 0.5f ) );
        }

        return GetHoursDaysStringFromMinutes( ( _timer as BuffTimerScheduled ).Duration );

    }


    /// <summary>
    /// Mirrors GetTimerString but reads TimeLeft instead of Duration.
    /// </summary>
    private string GetTimerLeftString( BuffTimer _timer )
    {

        if ( _timer == null || _timer == BuffTimer.Null ) return null;

        bool isDuration = _timer is BuffTimerDuration;

        if ( isDuration )
        {
            return string.Format( "{0} 秒",
                Mathf.FloorToInt( ( _timer as BuffTimerDuration ).TimeLeft + 0.5f ) );
        }

        return GetHoursDaysStringFromMinutes( ( _timer as BuffTimerScheduled ).TimeLeft );

    }


    protected void Update()
    {
        // This hide runs every frame while the buff is missing or expired, whether or not this
        // icon is hovered.
        if ( buff == null || ( buff != null && buff.Expired ) )
        {
            SingletonMonoBehaviour<NGuiWdwInfoPopup>.Instance.Hide();
        }
        // update the buff timer and stat modifier remaining time
        else if ( IsHover )
        {
            CalcBuffValues();
        }

        if ( IsHudIcon )
        {
            // Both sprites lose 0.05 alpha per second, so a fully opaque icon fades out in 20
            // seconds.
            float fadeStep = Time.deltaTime * 0.05f;
            sBg.alpha -= fadeStep;
            sBuff.alpha -= fadeStep;

            if ( sBuff.alpha <= 0.0f )
            {
                // sBuff is this icon's own sprite, so this destroys the icon's game object; the
                // background sprite is left in place.
                Destroy( sBuff.gameObject );
            }
        }

    }

    protected void OnDisable()
    {
        // Keeps the shared popup from staying open after the hovered icon goes away.
        if ( IsHover )
            SingletonMonoBehaviour<NGuiWdwInfoPopup>.Instance.Hide();
    }

    protected void OnHover( bool _isOver )
    {
        IsHover = _isOver;

        if ( _isOver )
        {
            // Shows the name at once with empty content, which CalcBuffValues then fills.
            SingletonMonoBehaviour<NGuiWdwInfoPopup>.Instance.Show( buff.Name, string.Empty );
            CalcBuffValues();
        }
        else SingletonMonoBehaviour<NGuiWdwInfoPopup>.Instance.Hide();
    }

}
