/*
 * Holds one pending event entry (an event id, a line position, an active flag, a frame count, and
 * an optional character type, index and replacement text) and writes or reads it as a fixed
 * sequence of stream fields. The constructors only set the id and the character fields, so
 * exeLine_, active_ and delayFrame_ start at zero.
 */
using System;

namespace game
{
    public class DelayEvent
    {
        public int eventID_;
        public int exeLine_;
        public sbyte active_;
        public int delayFrame_;
        public int charIndex_;
        /// <summary>
        /// Defaults to -99, the same value the one-argument constructor passes when no character is
        /// given.
        /// </summary>
        public int charType_ = -99;
        public String repParam_ = String.Empty;

        public DelayEvent()
        {
        }
        public DelayEvent(int eventID)
        {
            _init(eventID, -99, 0, String.Empty);
        }
        public DelayEvent(int eventID, int charType, int charIndex, String repPara)
        {
            _init(eventID, charType, charIndex, repPara);
        }
        private void _init(int eventID, int charType, int charIndex, String repPara)
        {
            eventID_ = eventID;
            charType_ = charType;
            charIndex_ = charIndex;
            repParam_ = repPara;
        }

        /// <summary>
        /// Load must read these in exactly this order: id, line, active byte, frame, character
        /// type, character index, then the text. Character type is written before index, which is
        /// the reverse of the constructor argument order.
        /// </summary>
        public void Save(java.io.OutputStream os)
        {
            bririlin.unity.util.StreamUtil.WriteInt(os, eventID_);
            bririlin.unity.util.StreamUtil.WriteInt(os, exeLine_);
            bririlin.unity.util.StreamUtil.WriteByte(os, active_);
            bririlin.unity.util.StreamUtil.WriteInt(os, delayFrame_);
            bririlin.unity.util.StreamUtil.WriteInt(os, charType_);
            bririlin.unity.util.StreamUtil.WriteInt(os, charIndex_);
            bririlin.unity.util.StreamUtil.WriteString(os, repParam_);
        }
        public void Load(java.io.InputStream @is)
        {
            eventID_ = bririlin.unity.util.StreamUtil.ReadInt(@is);
            exeLine_ = bririlin.unity.util.StreamUtil.ReadInt(@is);
            active_ = bririlin.unity.util.StreamUtil.ReadByte(@is);
            delayFrame_ = bririlin.unity.util.StreamUtil.ReadInt(@is);
            charType_ = bririlin.unity.util.StreamUtil.ReadInt(@is);
            charIndex_ = bririlin.unity.util.StreamUtil.ReadInt(@is);
            repParam_ = bririlin.unity.util.StreamUtil.ReadString(@is);

            // With USEBANHAO set, the text as read is first added to EventNameList as a separate
            // string instance. repParam_ is then replaced by GetChangeToStr's result, so the list
            // keeps the loaded form.
            if (Assets.Scripts.data.MonkeyForBanhao.USEBANHAO) {
                Assets.Scripts.data.MonkeyForBanhao.EventNameList.Add(new string(repParam_.ToCharArray()));
                repParam_ = Assets.Scripts.data.MonkeyGaojiChange.GetChangeToStr(repParam_);
            }
        }
    }
}
