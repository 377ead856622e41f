/*
 * Copies bundled save data from the streaming-assets folder into the game's record store and
 * system save. FirstTimeCopyStorage is a coroutine that loads the HighLevelPlayer asset and passes
 * it to ChangeStreamDownloadToStorge, gated by a PlayerPrefs marker so the copy runs once per
 * value of banhaogaojizhanghaoNum. The conversion skips a four-byte prefix and reads three header
 * bytes; the third one decides where the blocks read after it are written. GetHighPlayerData
 * parses the same layout but writes and returns only one block. The other static methods read or
 * write whole files and return null when a file is absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using bririlin.common.cfg;
using bririlin.unity.io;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;

namespace Assets.Scripts.data
{
    class MonkeyForBanhao
    {
        /// <summary>
        /// Set lazily by GetInstance; calling the public constructor directly does not touch it.
        /// </summary>
        private static MonkeyForBanhao instance = null;


        public static bool USEBANHAO = false;
        /// <summary>
        /// Gates FirstTimeCopyStorage; it starts false and nothing in this class sets it.
        /// </summary>
        public static bool USEBASEDATA = false;
        /// <summary>
        /// FirstTimeCopyStorage checks this flag before converting; while it is false the coroutine
        /// yields one frame.
        /// </summary>
        public static bool IsCreateRecordStoreOK = false;
        /// <summary>
        /// Stored under "BanHaoStorage1" once a copy succeeds. Any stored value that differs from
        /// this number makes the copy run again, so changing the number forces a fresh copy on the
        /// next launch.
        /// </summary>
        public static int banhaogaojizhanghaoNum = 305;

        public static List<string> PlayerNameList = new List<string>();
        public static List<string> PlayerNameList2 = new List<string>();
        public static List<string> BattleNameList = new List<string>();
        public static List<string> EventNameList = new List<string>();
        public static List<string> BattleNetNameList = new List<string>();
        public static List<string> CrewNameList = new List<string>();
        public static List<string> netBattleTeamName_List = new List<string>();
        public static List<string> CampaignNameList = new List<string>();
        public static List<string> ImageAtlasList = new List<string>();
        public static List<string> CampaignFriendNameList = new List<string>();
        public static List<string> TaskNameList = new List<string>();

        public static MonkeyForBanhao GetInstance()
        {
            if (instance == null)
            {
                instance = new MonkeyForBanhao();
            }

            return instance;
        }

        public MonkeyForBanhao()
        {
        }

        public IEnumerator FirstTimeCopyStorage()
        {
            // Example: on first launch the key is absent, so GetInt returns 0, which differs from
            // 305, and the copy runs; after it succeeds the key holds 305 and later launches skip
            // this block.
            if (MonkeyForBanhao.USEBASEDATA == true && PlayerPrefs.GetInt("BanHaoStorage1") != banhaogaojizhanghaoNum)
            {
                byte[] dataTmp1 = null;

                string path = PathKit.GetStreamingPathByExt("HighLevelPlayer", string.Empty);
                WWW www = null;

                if (Application.platform == RuntimePlatform.Android)
                {
                    www = new WWW(path);
                    yield return www;
                    dataTmp1 = www.bytes;
                }
                else if (File.Exists(path))
                {
                    FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                    dataTmp1 = new byte[fs.Length];
                    fs.Read(dataTmp1, 0, (int)fs.Length);
                    fs.Close();
                }

                // This waits exactly one frame; it does not loop until the flag turns true.
                if (IsCreateRecordStoreOK == false)
                {
                    yield return null;
                }

                // The marker is written only after the conversion returns, so missing or empty
                // data leaves it unset and the copy is retried on the next run.
                if (dataTmp1 != null && dataTmp1.Length > 0)
                {
                    ChangeStreamDownloadToStorge(dataTmp1);
                    PlayerPrefs.SetInt("BanHaoStorage1", banhaogaojizhanghaoNum);
                }
            }

            yield return null;
        }

        public static byte[] GetHighPlayerData()
        {
            byte[] data1 = null;

            string path = PathKit.GetStreamingPathByExt("HighLevelPlayer", string.Empty);

            if (File.Exists(path))
            {
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                data1 = new byte[fs.Length];
                fs.Read(data1, 0, (int)fs.Length);
                fs.Close();
            }

            byte[] data2 = null;

            if (data1 != null && data1.Length > 0)
            {
                AppData data = AppData.GetInstance();

                java.io.ByteArrayInputStream dis = new java.io.ByteArrayInputStream(data1);
                // Same header layout as ChangeStreamDownloadToStorge: a four-byte prefix, then
                // three single bytes, of which only the third is used.
                dis.Skip(4);

                int unzipFlag = StreamUtil.ReadByte(dis);
                int ver = StreamUtil.ReadByte(dis);
                int zipValue = StreamUtil.ReadByte(dis);

                // Only mode -1 is handled here; any other header value leaves data2 null.
                if (zipValue == -1)
                {
                    RecordStore rs = null;

                    try
                    {
                        rs = RecordStore.OpenRecordStore(0);
                        int numRec = rs.GetNumRecords();

                        byte[] tagCommSave = null;

                        // Trace with numRec = 3: at i = 0 the first block is read and discarded,
                        // at i = 1 the second block is written to record 1 and the loop breaks.
                        // With numRec of 0 or 1, nothing is written and null is returned.
                        for (int i = 0; i < numRec && dis.Available() > 0; ++i)
                        {
                            if (i == 0)
                            {
                                tagCommSave = StreamUtil.Read(dis, true);
                            }
                            else
                            {
                                data2 = StreamUtil.Read(dis, true);
                                rs.WriteRecord(i, data2);
                                break;
                            }
                        }
                    }
                    finally
                    {
                        // Runs even when a read or write throws, so the record store is closed on
                        // every path.
                        if (rs != null)
                        {
                            rs.CloseRecordStore();
                        }

                        rs = null;
                    }
                }

                dis.Close();
            }

            return data2;
        }

        public static byte[] GetSaveSlotData()
        {

            // Returns null when the file does not exist.
            string path = PathKit.GetStreamingPathByExt("100_6_slotNum1", string.Empty);
            byte[] data = null;

            if (File.Exists(path))
            {
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                data = new byte[fs.Length];
                fs.Read(data, 0, (int)fs.Length);
                fs.Close();
            }

            return data;
        }

        public static void SaveStreamDownloadData(byte[] recv_)
        {
            // The target is under the app's data path, not the read-only streaming path that the
            // loaders use.
            string path = IApplication.GetCurrentApp().GetDataPath() + "/HighLevelPlayer";
            PathKit.CreateDirIfNotExists(path);

            FileStream fileStream1 = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write);

            BinaryWriter bw = new BinaryWriter(fileStream1);
            bw.Flush();
            bw.BaseStream.Seek(0, SeekOrigin.Begin);
            bw.Write(recv_);
            bw.Close();
        }

        /// <summary>
        /// Routes the payload by the third header byte. Zero or above writes one block and copies
        /// fields into the system save. -1 fills the records of store 0. -2 fills two scratch-pad
        /// entries. Any other negative value writes nothing.
        /// </summary>
        public static void ChangeStreamDownloadToStorge(byte[] recv_)
        {
            PathKit.CreateDirIfNotExists(IApplication.GetCurrentApp().GetDataPath() + "/");
            PathKit.CreateDirIfNotExists(IApplication.GetCurrentApp().GetDataPath() + "/rs/");

            AppData data = AppData.GetInstance();

            java.io.ByteArrayInputStream dis = new java.io.ByteArrayInputStream(recv_);
            dis.Skip(4);

            int unzipFlag = StreamUtil.ReadByte(dis);
            int ver = StreamUtil.ReadByte(dis);
            int zipValue = StreamUtil.ReadByte(dis);

            byte[] emptrData = null;

            // The single block is passed to RecordStore.WriteRecord with 0 and 1. It is then
            // parsed as a Property built from the AppData defaults, and three of its values are
            // copied into sysSave_ and persisted by SaveSystem.
            if (zipValue >= 0)
            {
                // save to File
                emptrData = StreamUtil.Read(dis, true);
                RecordStore.WriteRecord(0, 1, emptrData);

                try
                {
                    Property p2 = new Property(AppData.defSaveP_, AppData.defSaveI_, AppData.defSaveL_, AppData.defSaveS_, AppData.defSaveB_);
                    p2.Load(emptrData);

                    // If parsing or the copy throws, the exception is dropped, and the record
                    // written above stays in place.
                    data.sysSave_.ints[6] = p2.ints[17];
                    data.sysSave_.strs[4] = java.lang.JString.ValueOf(p2.lngs[0]);
                    data.sysSave_.strs[2] = p2.strs[0];
                    data.SaveSystem();
                }
                catch (Exception ex)
                {
                }
            }

            if (zipValue == -1)
            {
                // The flag is fixed at true, so after the loop the first block is always written
                // to record 0.
                bool debugScratchPad = true;

                RecordStore rs = null;

                try
                {
                    rs = RecordStore.OpenRecordStore(0);
                    int numRec = rs.GetNumRecords();

                    byte[] tagCommSave = null;

                    // Example: numRec = 4 and the stream holds three blocks. i = 0 reads the first
                    // block, i = 1 and i = 2 write records 1 and 2, and at i = 3 no bytes remain.
                    // The loop stops at whichever limit comes first.
                    for (int i = 0; i < numRec && dis.Available() > 0; ++i)
                    {
                        if (i == 0)
                        {
                            tagCommSave = StreamUtil.Read(dis, true);
                        }
                        else
                        {
                            emptrData = StreamUtil.Read(dis, true);
                            rs.WriteRecord(i, emptrData);
                        }
                    }

                    if (debugScratchPad == true)
                    {
                        rs.WriteRecord(0, tagCommSave);
                    }

                    try
                    {
                        // Parses the last block written in the loop. If the stream held only the
                        // first block, emptrData is still null here.
                        Property p2 = new Property(AppData.defSaveP_, AppData.defSaveI_, AppData.defSaveL_, AppData.defSaveS_, AppData.defSaveB_);
                        p2.Load(emptrData);

                        data.sysSave_.ints[6] = p2.ints[17];
                        data.sysSave_.strs[4] = java.lang.JString.ValueOf(p2.lngs[0]);
                        data.sysSave_.strs[2] = p2.strs[0];
                        data.SaveSystem();
                    }
                    catch (Exception ex)
                    {
                    }
                }
                finally
                {
                    if (rs != null)
                    {
                        rs.CloseRecordStore();
                    }

                    rs = null;
                }
            }

            // The two blocks go to ScratchPad.WriteByteArray with first argument 0 and then 1. The
            // record store and system save are not touched in this mode.
            if (zipValue == -2)
            {
                emptrData = StreamUtil.Read(dis, true);
                ScratchPad.WriteByteArray(0, 0, emptrData);

                emptrData = StreamUtil.Read(dis, true);
                ScratchPad.WriteByteArray(1, 0, emptrData);
            }
            dis.Close();
        }

        public static byte[] GetStreamStorge()
        {
            try
            {
                // "000" + 1 concatenates to "rs/0001"; the path is resolved in the streaming
                // folder.
                string path = PathKit.GetStreamingPathByExt("rs/000" + 1, string.Empty);

                if (!File.Exists(path))
                {
                    return null;
                }

                FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Read);
                byte[] data = new byte[fs.Length];
                fs.Read(data, 0, (int)fs.Length);
                fs.Close();

                return data;
            }
            catch (Exception ex)
            {
                // Any I/O error is logged, and the method falls through to return null.
                Debug.Log(ex.Message);
            }

            return null;
        }
    }
}
