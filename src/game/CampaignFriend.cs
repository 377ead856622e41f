/*
 * Converts friend campaign records to and from a stream. Pack writes a rank, a name, a login time
 * and a campaign table, and UnPack reads these four back in the same order into a new
 * CampaignFriend.
 */
namespace game {

public class CampaignFriend {

    public int netRank_;

    public string friendName_;

    public int loginTime_;

    public int[][] campaignInfo_;

    public CampaignFriend() {}

    /// <summary>
    /// data is a raw blob holding a count followed by that many id/value int pairs. It is decoded
    /// into a two-column int[][] before writing, and a null blob writes a null array.
    /// </summary>
    public static void Pack(java.io.OutputStream os, int netRank, byte[] data, string name, int loginTime) {
        bririlin.unity.util.StreamUtil.WriteInt(os, netRank);
        bririlin.unity.util.StreamUtil.WriteString(os, name);
        bririlin.unity.util.StreamUtil.WriteInt(os, loginTime);
        int[][] var = null;
        if (data != null) {
            java.io.ByteArrayInputStream byteArrayInputStream = new java.io.ByteArrayInputStream(data);
            int num = bririlin.unity.util.StreamUtil.ReadInt(byteArrayInputStream);
            var = new int[num][];
            for (int i = 0; i < num; i++) {
                var[i] = new int[2];
                var[i][0] = bririlin.unity.util.StreamUtil.ReadInt(byteArrayInputStream);
                var[i][1] = bririlin.unity.util.StreamUtil.ReadInt(byteArrayInputStream);
            }
        }
        ext.util.Lib.WriteIntDoubleArray(os, var);
    }

    public static CampaignFriend UnPack(java.io.InputStream var_is) {
        CampaignFriend campaignFriend = new CampaignFriend();
        campaignFriend.netRank_ = bririlin.unity.util.StreamUtil.ReadInt(var_is);
        campaignFriend.friendName_ = bririlin.unity.util.StreamUtil.ReadString(var_is);
        // When USEBANHAO is set, the name as read is added to CampaignFriendNameList and the field
        // is replaced by the result of GetChangeToStr.
        if (Assets.Scripts.data.MonkeyForBanhao.USEBANHAO) {
            Assets.Scripts.data.MonkeyForBanhao.CampaignFriendNameList.Add(new string((campaignFriend.friendName_.ToCharArray())));
            campaignFriend.friendName_ = Assets.Scripts.data.MonkeyGaojiChange.GetChangeToStr(campaignFriend.friendName_);
        }
        campaignFriend.loginTime_ = bririlin.unity.util.StreamUtil.ReadInt(var_is);
        campaignFriend.campaignInfo_ = ext.util.Lib.ReadIntDoubleArray(var_is);
        return campaignFriend;
    }
}

}
