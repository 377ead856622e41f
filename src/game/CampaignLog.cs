/*
 * Stores a timed snapshot of campaign progress and turns friend data into per-campaign totals. The
 * constructor decodes the friend blob and builds one row per campaign. GetTime renders the time in
 * the stored zone, and Save/Load stream the time, zone, raw blob and rows in matching order.
 */
namespace game {

public class CampaignLog {

    public long time_;

    public string timeZone_;

    /// <summary>
    /// Each row is {campaign id, campaign.GetNum(), sum of the friends' positive values for that
    /// id}.
    /// </summary>
    public System.Collections.Generic.List<int[]> log_ = new System.Collections.Generic.List<int[]>();

    public byte[] friend_;

    public CampaignLog() {}

    public CampaignLog(long time, string timeZone, java.util.Vector<data.Campaign> vec, byte[] friend) {
        time_ = time;
        timeZone_ = timeZone;
        log_ = new System.Collections.Generic.List<int[]>();
        friend_ = null;
        // The blob is copied, so later changes to the caller's array do not reach the log. It is
        // kept even when vec is null and the log stays empty.
        if (friend != null) {
            friend_ = new byte[friend.Length];
            System.Array.Copy(friend, friend_, friend.Length);
        }
        if (vec == null) {
            return;
        }
        System.Collections.Generic.List<CampaignFriend> list = new System.Collections.Generic.List<CampaignFriend>();
        // The friend blob holds an int count followed by that many records in UnPack's format.
        if (friend != null && 0 < friend.Length) {
            java.io.ByteArrayInputStream byteArrayInputStream = new java.io.ByteArrayInputStream(friend);
            int num = bririlin.unity.util.StreamUtil.ReadInt(byteArrayInputStream);
            for (int i = 0; i < num; i++) {
                list.Add(CampaignFriend.UnPack(byteArrayInputStream));
            }
        }
        // Totals add up every matching entry of every friend and skip values of zero or below. For
        // example, friends with (5,3),(5,-1) and (5,2),(7,4) give campaign 5 a total of 5.
        foreach (data.Campaign campaign in vec) {
            int num2 = 0;
            using (System.Collections.Generic.List<CampaignFriend>.Enumerator enumerator = list.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    CampaignFriend current = enumerator.Current;
                    if (current.campaignInfo_ != null) {
                        int[][] array = current.campaignInfo_;
                        foreach (int[] array2 in array) {
                            int num3 = array2[0];
                            int num4 = array2[1];
                            if (num3 == campaign.id_ && 0 < num4) {
                                num2 += num4;
                            }
                        }
                    }
                }
            }
            log_.Add(new int[]{
                campaign.id_,
                campaign.GetNum(),
                num2
            });
        }
    }

    public string GetTime() {
        java.util.JCalendar instance = java.util.JCalendar.GetInstance();
        instance.SetTimeZone(java.util.JTimeZone.GetTimeZone(timeZone_));
        // time_ holds seconds, and the calendar takes milliseconds.
        instance.SetTimeInMillis(time_ * 1000L);
        int value = instance.Get(1);
        // The month gets one added, and the day-of-week value has one subtracted to index the
        // seven labels, so it must be 1 to 7.
        int value2 = instance.Get(2) + 1;
        int value3 = instance.Get(5);
        int num = instance.Get(7);
        int value4 = instance.Get(11);
        int value5 = instance.Get(12);
        int value6 = instance.Get(13);
        string[] array = new string[] {
            "日",
            "月",
            "火",
            "水",
            "木",
            "金",
            "土"
        };
        // Gives year, month, day, weekday label and hour:minute:second, with the two-digit parts
        // padded to width 2 with '0' by Format.
        return value + "年" + Format(value2) + "月" + Format(value3) + "日(" + array[num - 1] + ") " + Format(value4) + ":" + Format(value5) + ":" + Format(value6) + "";
    }

    static string Format(long value) {
        return bririlin.unity.util.StringUtil.FormatString(string.Empty + value, 2, '0');
    }

    public void Save(java.io.OutputStream os) {
        bririlin.unity.util.StreamUtil.WriteLong(os, time_);
        bririlin.unity.util.StreamUtil.WriteString(os, timeZone_);
        // The raw friend blob is saved, not the totals. Rows follow as a count and then three ints
        // each.
        bririlin.unity.util.StreamUtil.Write(os, friend_, true);
        bririlin.unity.util.StreamUtil.WriteInt(os, log_.Count);
        for (int i = 0; i < log_.Count; i++) {
            bririlin.unity.util.StreamUtil.WriteInt(os, log_[i][0]);
            bririlin.unity.util.StreamUtil.WriteInt(os, log_[i][1]);
            bririlin.unity.util.StreamUtil.WriteInt(os, log_[i][2]);
        }
    }

    public void Load(java.io.InputStream ism) {
        time_ = bririlin.unity.util.StreamUtil.ReadLong(ism);
        timeZone_ = bririlin.unity.util.StreamUtil.ReadString(ism);
        // When USEBANHAO is set, the zone string is added to CampaignNameList and replaced by the
        // result of GetChangeToStr before GetTime uses it.
        if (Assets.Scripts.data.MonkeyForBanhao.USEBANHAO) {
            Assets.Scripts.data.MonkeyForBanhao.CampaignNameList.Add(new string((timeZone_.ToCharArray())));
            timeZone_ = Assets.Scripts.data.MonkeyGaojiChange.GetChangeToStr(timeZone_);
        }
        friend_ = bririlin.unity.util.StreamUtil.Read(ism, true);
        int num = bririlin.unity.util.StreamUtil.ReadInt(ism);
        log_ = new System.Collections.Generic.List<int[]>();
        for (int i = 0; i < num; i++) {
            int item = bririlin.unity.util.StreamUtil.ReadInt(ism);
            int item2 = bririlin.unity.util.StreamUtil.ReadInt(ism);
            int item3 = bririlin.unity.util.StreamUtil.ReadInt(ism);
            log_.Add(new int[] { item, item2, item3 });
        }
    }
}

}
