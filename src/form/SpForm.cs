/*
 * Runs a support screen that uploads diagnostic and save data to a support server, or downloads a
 * save by inquiry code and writes it back to local storage. Init builds the list of menu rows in
 * commands_, and Update reads keys and touch selection and asks for confirmation through
 * ShowDialog. A confirmed choice starts a JThread on Run, which uploads chunks from task_ or
 * downloads chunks into recv_. When Run ends it clears th_, and Update polls for that. Update then
 * reads succeed_ and errorCode_ and either applies the received bytes, reports the result, or
 * offers a retry that resumes the remaining chunks. _draw renders the menu, or a progress screen
 * whose percentage comes from taskMax_ and the size of task_.
 */
using java.lang;
using java.util;
using java.io;
using bririlin.unity.io;
using bririlin.unity.ui;
using bririlin.unity.util;
using system;
using system.billing.ui;
using system.panel;
using surface;
using bririlin.common.cfg;

namespace form
{

    /// <summary>
    /// A form that also serves as the JRunnable for its own worker thread, so Run shares every
    /// field with the UI methods. Run writes task_, recv_, succeed_, errorCode_ and errorText_ on
    /// the worker thread, and Update reads them only after th_ has gone back to null.
    /// </summary>
    public class SpForm : MyFormBase, JRunnable
    {

        // state(0):メインメニュー  (1):送信中   (2):受信中
        private const int STATE_MAIN = 0;
        private const int STATE_SEND = 1;
        /// <summary>
        /// Run and the receive branch of Update compare state_ with the literals 1 and 2, so these
        /// values must stay in step with them.
        /// </summary>
        private const int STATE_RECV = 2;

        /// <summary>
        /// Counts frames for the animated dots on the progress screens; Update wraps it before it
        /// can overflow.
        /// </summary>
        private int frame_;

        private int page_;

        /// <summary>
        /// Error text built from the exception given to the constructor. When it is not null, Init
        /// adds the row that shows the error, and that row displays this text.
        /// </summary>
        private string text_;
        /// <summary>
        /// Timestamp built once in Init, so every chunk of every send or retry during this form's
        /// life carries the same date parameter.
        /// </summary>
        private string date_;

        // done(true:成功  false:失敗)
        private bool succeed_;

        // failed(http return error code)
        private int errorCode_;

        // failed(http errorURL)
        private string errorText_;

        // 入力ステート
        private int state_;

        // コマンドリスト
        private java.util.Vector commands_;

        // 選択値
        private int select_;

        // 送信処理で選択されたコマンドの値
        private int send_;

        // thread for send or recv data.
        private JThread th_;

        // 分割されたデータキュー
        private java.util.Vector task_;

        // 受信したデータ
        private byte[] recv_;

        // 送信データを分割して送る場合の分割数
        private int taskMax_;

        // recv data id.
        private string recvDataId_ = string.Empty;

        // 入力ステートが設定されたソフトラベル参照
        private static readonly int[][] softLabels_ =
            new int[][] { new int[] { 0, 3 }, new int[2], new int[2] };

        /// <summary>
        /// Opens the form with id 3 and no error text, so Init adds no row for showing an error.
        /// </summary>
        public SpForm()
            : base(3)
        { // 3 is SpForm Id.
        }

        /// <summary>
        /// Builds text_ from the failure that led to this screen: an optional "page,code" line
        /// taken from the last HTTP error URL, then a shortened exception message. With a null
        /// exception, text_ stays null and no error row appears.
        /// </summary>
        public SpForm(System.Exception th)
            : base(3)
        { // 3 is SpForm Id.
            this.text_ = null;
            if (th != null)
            {
                // Seeds text_ with an empty string under PTW; otherwise it is still null here, and
                // C# concatenation treats a null operand as empty, so the appends below work
                // either way.
                if (bririlin.common.cfg.Config.PTW)
                {
                    this.text_ = "";
                }
                // Shortens the error URL to its last path segment without the extension, so a URL
                // ending in "/dir/page.ext" becomes "page" before ",code" is appended.
                if (bririlin.unity.io.Http.GetErrorUrl() != null)
                {
                    string url = bririlin.unity.io.Http.GetErrorUrl();
                    int index = url.LastIndexOf('/');
                    if (index != -1)
                    {
                        url = url.Substring(index + 1);
                    }
                    index = url.LastIndexOf('.');
                    if (index != -1)
                    {
                        url = url.Substring(0, index);
                    }
                    // Adds the HTTP error code after the page name and ends the line, so the
                    // exception text follows on a new line.
                    this.text_ += (url + "," + bririlin.unity.io.Http.GetErrorCode() + "\n");
                }

                // Starts from the exception's string form and drops any prefix before the type
                // name, so the message begins with the short type name.
                string errorMessage = (string.Empty + th);
                string errorClass = th.GetType().Name;
                // Keeps only the part after the last dot, so the name still matches when it
                // carries a namespace.
                int idx = errorClass.LastIndexOf('.');
                if (idx != -1)
                {
                    errorClass = errorClass.Substring(idx + 1);
                }
                idx = errorMessage.IndexOf(errorClass);
                if (idx != -1)
                {
                    errorMessage = errorMessage.Substring(idx);
                }
                // Connection and UI exceptions carry a status value, which is appended after a
                // comma to help tell failures apart.
                if (th is bririlin.unity.io.ConnectionException)
                {
                    errorMessage += ("," + ((bririlin.unity.io.ConnectionException)th).GetStatus());
                }
                if (th is UIException)
                {
                    errorMessage += ("," + ((bririlin.unity.ui.UIException)th).GetStatus());
                }
                this.text_ += errorMessage;
            }
        }

        public override string ToString()
        {
            return "SpForm:" + this.state_;
        }

        /// <summary>
        /// Puts the form in the main state, fills the menu rows and records the timestamp that tags
        /// later uploads. The row order set here is the order that select_, the touch indices and
        /// the drawing all index into.
        /// </summary>
        public override bool Init()
        {
            base.Init();

            this.ChangeState(STATE_MAIN);
            bool APPLI_DOCOMO = bririlin.common.cfg.Config.APPLI_TYPE == 0 || bririlin.common.cfg.Config.APPLI_TYPE == 1;

            // The list is rebuilt on every Init, so select_ indexes a list whose length depends on
            // APPLI_TYPE and on whether text_ is set.
            this.commands_ = new java.util.Vector();
            // Adds the save-slot row (id 0). AddCommand decides whether it can be selected, based
            // on the saved system data.
            this.AddCommand(0, "");
            this.AddCommand(-1, Language.TranslateText("全てのﾃﾞｰﾀを送信", true));
            if (bririlin.common.cfg.Config.APPLI_TYPE == 0)
            {
                this.AddCommand(-2, Language.TranslateText("まるごと送信", true));
            }
            // The error-display row appears only when the constructor received an exception.
            if (this.text_ != null)
            {
                this.AddCommand(-3, Language.TranslateText("エラー内容を表示する", true));
            }
            this.AddCommand(-4, system.BririlinText.LT(Language.TranslateText("お問合せコードを入力", true)));

            // Builds a timestamp of the form yyyy.MM.dd_HH.mm.ss, with each field padded to two
            // digits by prefixing a zero.
            JCalendar cal = JCalendar.GetInstance();
            cal.SetTime(new JDate(JSystem.CurrentTimeMillis()));
            string ye = "" + cal.Get(JCalendar.YEAR);
            // The MONTH field gets one added before padding, so a field value of 0 prints as "01".
            string mo = "" + (cal.Get(JCalendar.MONTH) + 1);

            if (StringEx.Length(mo) == 1)
            {
                mo = "0" + mo;
            }

            string dd = "" + cal.Get(JCalendar.DATE);
            if (StringEx.Length(dd) == 1)
            {
                dd = "0" + dd;
            }

            string hh = "" + cal.Get(JCalendar.HOUR_OF_DAY);
            if (StringEx.Length(hh) == 1)
            {
                hh = "0" + hh;
            }

            string mi = "" + cal.Get(JCalendar.MINUTE);
            if (StringEx.Length(mi) == 1)
            {
                mi = "0" + mi;
            }

            string ss = "" + cal.Get(JCalendar.SECOND);
            if (StringEx.Length(ss) == 1)
            {
                ss = "0" + ss;
            }

            this.date_ = "" + ye + "." + mo + "." + dd + "_" + hh + "." + mi + "." + ss + "";

            return true;
        }

        /// <summary>
        /// Appends one menu row as a string array whose first element is the id. Rows with more
        /// than two elements can be selected and are drawn dark, and element 2 holds a byte size,
        /// where -1 means no size is shown. Slot rows (id at least 0) that have save data store six
        /// elements: id, label, size of record 1, name, play seconds and an amount. Storage errors
        /// are swallowed, so a failed read just shows a size of 0.
        /// </summary>
        internal void AddCommand(int id, string str)
        {
            int i = 0;
            RecordStore recordStore = null;
            // Non-negative ids are save slots. The slot name, amount and play time come from the
            // system save in apdat_.
            if (id >= 0)
            {
                string str2 = apdat_.sysSave_.strs[2];
                string str3 = apdat_.sysSave_.strs[4];
                int i3 = apdat_.sysSave_.ints[6];
                // A play time of -1 means the slot holds no save. The row gets only two elements,
                // so it is greyed out and pressing the action key does nothing.
                if (i3 == -1)
                {
                    this.commands_.AddElement(new string[] { JString.ValueOf(id), str });
                    return;
                }
                else
                {

                    try
                    {
                        // Only record 1 of store 0 is measured for a slot row; that is the same
                        // record MakeSendDataTask uploads for a slot.
                        recordStore = RecordStore.OpenRecordStore(0);
                        i = recordStore.GetRecordSize(1);
                    }
                    catch (System.Exception)
                    {
                    }
                    finally
                    {
                        if (recordStore != null)
                        {
                            try
                            {
                                recordStore.CloseRecordStore();
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    }

                    this.commands_.AddElement(new string[] { JString.ValueOf(id), str, JString.ValueOf(i), str2, JString.ValueOf(i3), str3 });
                    return;
                }
            }
            else if (id == -1)
            {
                // The "all data" row reports scratch pad 0 when APPLI_TYPE is 0, and otherwise the
                // sum of every record in store 0.
                try
                {
                    // Android以外( Android は vsave と座布団に分かれているので)
                    if (bririlin.common.cfg.Config.APPLI_TYPE == 0)
                    {
                        i = ScratchPad.GetSPSize(0);
                    }
                    else
                    {
                        recordStore = RecordStore.OpenRecordStore(0);
                        int numRecords = recordStore.GetNumRecords();
                        for (int i4 = 0; i4 < numRecords; i4++)
                        {
                            // If a read throws partway through, i keeps the partial sum reached so
                            // far, and the row shows that smaller size.
                            i += recordStore.GetRecordSize(i4);
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    if (recordStore != null)
                    {
                        try
                        {
                            recordStore.CloseRecordStore();
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }

                // Three elements make the row selectable and give it a size to draw.
                this.commands_.AddElement(new string[] { JString.ValueOf(id), str, JString.ValueOf(i) });

                return;
            }
            else
            {
                if (id == -2)
                {
                    try
                    {
                        // The whole-send row totals scratch pads 0 and 1, the same two areas
                        // uploaded and restored for id -2.
                        i = ScratchPad.GetSPSize(0) + ScratchPad.GetSPSize(1);
                    }
                    catch (System.Exception)
                    {
                    }
                    commands_.AddElement(new string[] { JString.ValueOf(id), str, JString.ValueOf(i) });
                    return;
                }
                else
                {
                    // Other negative ids (the error view and the inquiry code) are selectable but
                    // store -1, so no size is drawn for them.
                    commands_.AddElement(new string[] { JString.ValueOf(id), str, JString.ValueOf(-1) });
                    return;
                }
            }
        }

        /// <summary>
        /// Runs once per frame. It first handles any pending dialog answer, then either handles
        /// menu input or checks on the worker thread. A dialog result of 0 means the first button
        /// (yes) and 1 means no. The method returns true to keep the form, or the result of Pop or
        /// RemoveAllForms when it leaves.
        /// </summary>
        public override bool Update()
        {
            base.Update();
            if (this.dialog_ != null)
            {
                // A yes from the main menu remembers the chosen row in send_ and clears any
                // earlier chunk queue, so Run builds a fresh task. Id -4 downloads and every other
                // row uploads.
                if (this.state_ == STATE_MAIN && this.dialog_.result_ == 0)
                {
                    string[] strArr = (string[])this.commands_.ElementAt(this.select_);
                    int i = JInteger.ParseInt(strArr[0]);
                    this.send_ = this.select_;
                    this.task_ = null;
                    this.taskMax_ = 0;

                    if (i == -4)
                    {
                        this.ChangeState(STATE_RECV);
                        this.th_ = new JThread(this);
                        this.th_.Start();
                    }
                    else
                    {
                        this.ChangeState(STATE_SEND);
                        this.th_ = new JThread(this);
                        this.th_.Start();
                    }
                }
                else if (this.state_ == STATE_SEND || this.state_ == STATE_RECV)
                {
                    // This answers the retry prompt. Yes restarts Run with task_ kept, so only the
                    // chunks still queued are sent or fetched again. No drops the queue and
                    // returns to the menu.
                    if (this.dialog_.result_ == 0)
                    {
                        this.th_ = new JThread(this);
                        this.th_.Start();
                    }
                    else
                    {
                        if (this.task_ != null)
                        {
                            this.task_.RemoveAllElements();
                        }
                        this.task_ = null;
                        this.ChangeState(STATE_MAIN);
                    }
                }
                // Clearing dialog_ makes sure each answer is handled only once.
                this.dialog_ = null;
            }
            // Wraps before int.MaxValue, so the counter goes from int.MaxValue - 1 to 0 and never
            // overflows.
            this.frame_ = (this.frame_ + 1) % int.MaxValue;

            if (this.state_ == STATE_MAIN)
            {
                if (this.canvas_.CheckKeyRepeat(game.Def.KY_UP))
                {
                    // Moves up with wrap-around: with 4 rows and select_ at 0, (0 - 1 + 4) % 4
                    // gives 3.
                    select_ = ((this.select_ - 1) + this.commands_.Size()) % this.commands_.Size();
                }
                else
                {
                    if (this.canvas_.CheckKeyRepeat(game.Def.KY_DOWN))
                    {
                        select_ = ((this.select_ + 1) % this.commands_.Size());
                    }
                    else if (this.canvas_.CheckKeyPulse(game.Def.KY_ACTION))
                    {
                        string[] strArr2 = (string[])this.commands_.ElementAt(this.select_);
                        // Only rows with more than two elements respond. A slot row without save
                        // data is ignored here.
                        if (strArr2.Length > 2)
                        {
                            string str = "";
                            int id = JInteger.ParseInt(strArr2[0]);
                            if (id == -3)
                            {
                                // Opens a read-only text input block that shows the error text
                                // collected in the constructor.
                                this.canvas_.ImeOnBlock(this.text_, 0, 1);
                            }
                            else if (id == -4)
                            {
                                // In debug builds, a two-button dialog can skip the code entry;
                                // result 4 is the answer that ShowDialog also maps to yes. That
                                // path calls SetReceiveDataInfo with an empty id, so Run downloads
                                // the default save.bin.
                                if (bririlin.common.cfg.Config.DEBUG)
                                {
                                    Log.Info("[ Dialog step 1 ]");
                                    Dialog dialog = new Dialog(3, "※デバッグ※");
                                    Log.Info("[ Dialog step 2 ]");
                                    dialog.SetText(Language.TranslateText("'save.bin'をダウンロードしますか？", true));
                                    Log.Info("[ Dialog step 3 ]");
                                    int result = dialog.Show();
                                    Log.Info("[ Dialog step 4 : " + result + "]");
                                    if (result == 4)
                                    {
                                        this.SetReceiveDataInfo("");
                                        return true;
                                    }
                                    Log.Info("[ Dialog step 5 ]");

                                }

                                // Prompts for the inquiry code, prefilled with the last one
                                // entered. The callback starts the download, so this frame returns
                                // right away without a confirmation dialog.
                                InputPanel inputPanel = new InputPanel(system.BririlinText.LT("サポート専用\nお問合せｺｰﾄﾞを入力して下さい"), this.recvDataId_, 12, 0, system.BririlinText.LT("お問合せｺｰﾄﾞ"));
                                inputPanel.Show(canvas_, (string dataId) => { this.SetReceiveDataInfo(dataId); });

                                return true;


                            }
                            else if (id == -1)
                            {
                                this.ShowDialog(Language.TranslateText("全てのデータを送信します", true), Language.TranslateText("はい\tいいえ", true));
                            }
                            else if (id == -2)
                            {
                                this.ShowDialog(Language.TranslateText("まるごと送信します", true), Language.TranslateText("はい\tいいえ", true));
                            }
                            else
                            {
                                // For slot rows, the number shown in the prompt is id % 10 + 1, so
                                // id 0 is shown as 1 and id 12 as 3.
                                int i = (id % 10) + 1;
                                this.ShowDialog(system.BririlinText.LT(Language.TranslateText("お問合せデータを送信します\n個人情報は送信されません", true), JString.ValueOf(i)), Language.TranslateText("はい\tいいえ", true));
                            }
                            return true;
                        }
                    }
                    else if (apdat_.IsPushSoftLabel(3))
                    {
                        // Soft label 3 (the one the main state assigns to its right label) leaves
                        // the form.
                        return Pop();
                    }
                }
            }
            else
            {
                if (state_ == STATE_SEND)
                {
                    // The worker is still running; Run sets th_ to null only as its final step,
                    // after succeed_ is written.
                    if (th_ != null)
                    {
                        return true;
                    }
                    else if (succeed_)
                    {
                        // Clears the stored error text that MakeSendDataTask puts on the info line
                        // as err=, so later reports do not repeat it once a send has succeeded.
                        apdat_.sysSave_.strs[6] = "";

                        try
                        {
                            apdat_.SaveSystem();
                        }
                        catch (System.Exception th) { }

                        Dialog dialog = new Dialog(0, Language.TranslateText("完了", true));
                        dialog.SetText(Language.TranslateText("送信を完了しました。\nご協力ありがとうございます。\nサポートへのご連絡も\nお願い致します。", true));
                        dialog.Show();
                        return this.Pop();
                    }
                    else
                    {
                        // 通信エラー
                        this.ShowDialog(Language.TranslateText("エラーが発生しました\nリトライしますか？", true), Language.TranslateText("はい\tいいえ", true));
                        // The retry dialog sets dialog_, and the next Update either restarts Run
                        // or returns to the menu.
                        return true;
                    }
                }
                else if (this.state_ == 2)
                {
                    if (this.th_ != null)
                    {
                        return true;
                    }
                    else if (this.succeed_)
                    {
                        bool RESTART_FLAG = false;
                        try
                        {
                            // A payload of at least seven bytes starting with the "save" prefix
                            // uses the packed layout from MakeSendDataTask: the prefix, then
                            // version, application and option bytes, then blobs prefixed with
                            // their length. Any other payload is treated as a raw save record.
                            if (7 <= this.recv_.Length && this.recv_[0] == 's' && this.recv_[1] == 'a' && this.recv_[2] == 'v' && this.recv_[3] == 'e')
                            {
                                Assets.Scripts.data.MonkeyForBanhao.SaveStreamDownloadData(recv_);

                                ByteArrayInputStream bais = new ByteArrayInputStream(this.recv_);
                                // Skips the four-byte prefix so the next three reads get the
                                // header bytes in the same order they were written.
                                bais.Skip(4);
                                int version = StreamUtil.ReadByte(bais);
                                int application = StreamUtil.ReadByte(bais);
                                int option = StreamUtil.ReadByte(bais);
                                // The option byte mirrors what the sender wrote. Zero or more is a
                                // slot id and means one record blob, -1 is the full system dump,
                                // and -2 is both scratch pads.
                                if (option >= 0)
                                {
                                    // The slot blob replaces record 1 of store 0, and is then
                                    // parsed again to refresh the slot name, amount and play time
                                    // that the menu shows. A parse failure leaves the record
                                    // written but the summary unchanged.
                                    byte[] bin = StreamUtil.Read(bais, true);
                                    RecordStore.WriteRecord(0, 1, bin);
                                    try
                                    {
                                        bririlin.unity.util.Property property = new bririlin.unity.util.Property(main.AppData.defSaveP_, main.AppData.defSaveI_, main.AppData.defSaveL_, main.AppData.defSaveS_, main.AppData.defSaveB_);
                                        property.Load(bin);
                                        apdat_.sysSave_.ints[6] = property.ints[17];
                                        apdat_.sysSave_.strs[4] = JString.ValueOf(property.lngs[0]);
                                        apdat_.sysSave_.strs[2] = property.strs[0];
                                        apdat_.SaveSystem();
                                    }
                                    catch (System.Exception th)
                                    {
                                    }
                                }
                                if (option == -1)
                                {
                                    if (bririlin.common.cfg.Config.APPLI_TYPE == 0)
                                    {
                                        // When APPLI_TYPE is 0, the whole dump is one blob that
                                        // goes to scratch pad 0.
                                        byte[] array2 = StreamUtil.Read(bais, true);
                                        ScratchPad.WriteByteArray(0, 0, array2);
                                    }
                                    else
                                    {
                                        bool flag2 = true;
                                        RecordStore recordStore = null;
                                        try
                                        {
                                            recordStore = RecordStore.OpenRecordStore(0);
                                            int numRecords2 = recordStore.GetNumRecords();
                                            byte[] data = null;
                                            // Copies blobs into records in order, stopping when
                                            // the records or the stream run out. The first blob is
                                            // held in data and written to record 0 only after the
                                            // others. The store is closed in the finally block
                                            // even if a write throws.
                                            for (int j = 0; j < numRecords2 && bais.Available() > 0; j++)
                                            {
                                                if (j == 0)
                                                {
                                                    data = StreamUtil.Read(bais, true);
                                                }
                                                else
                                                {
                                                    byte[] array4 = StreamUtil.Read(bais, true);
                                                    recordStore.WriteRecord(j, array4);
                                                }
                                            }
                                            if (flag2)
                                            {
                                                recordStore.WriteRecord(0, data);
                                                // Replacing record 0 sets RESTART_FLAG, so the app
                                                // closes all forms after the completion dialog.
                                                RESTART_FLAG = true;
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    apdat_.SaveSystem();
                                                }
                                                catch (System.Exception th2)
                                                {
                                                }
                                            }
                                        }
                                        finally
                                        {
                                            if (recordStore != null)
                                            {
                                                recordStore.CloseRecordStore();
                                            }
                                            recordStore = null;
                                        }
                                    }
                                }
                                // The whole-send layout holds two blobs in a fixed order, scratch
                                // pad 0 and then scratch pad 1, matching the order they were
                                // uploaded.
                                if (option == -2)
                                {
                                    byte[] array5 = StreamUtil.Read(bais, true);
                                    ScratchPad.WriteByteArray(0, 0, array5);
                                    array5 = StreamUtil.Read(bais, true);
                                    ScratchPad.WriteByteArray(1, 0, array5);
                                    RESTART_FLAG = true;
                                }

                                bais.Close();
                            }
                            else
                            {
                                // An empty payload is reported as file not found and returns to
                                // the menu instead of writing an empty record.
                                if (this.recv_.Length == 0)
                                {
                                    Dialog dialog = new Dialog(0, Language.TranslateText("失敗", true));
                                    dialog.SetText(Language.TranslateText("ファイルが見つかりません。", true));
                                    dialog.Show();
                                    this.ChangeState(0);
                                    return true;
                                }
                                // A raw payload is stored as record 1 and parsed like a slot blob
                                // to refresh the system-save summary fields.
                                RecordStore.WriteRecord(0, 1, this.recv_);
                                try
                                {
                                    bririlin.unity.util.Property property2 = new bririlin.unity.util.Property(main.AppData.defSaveP_, main.AppData.defSaveI_, main.AppData.defSaveL_, main.AppData.defSaveS_, main.AppData.defSaveB_);
                                    property2.Load(this.recv_);
                                    apdat_.sysSave_.ints[6] = property2.ints[17];
                                    apdat_.sysSave_.strs[4] = JString.ValueOf(property2.lngs[0]);
                                    apdat_.sysSave_.strs[2] = property2.strs[0];
                                    apdat_.SaveSystem();
                                }
                                catch (System.Exception th3)
                                {
                                }
                            }

                        }
                        catch (System.Exception th4)
                        {
                            if (bririlin.common.cfg.Config.PRINT)
                            {
                                bririlin.unity.util.Log.Info(th4);
                            }
                            // Any failure while decoding or writing shows a failure dialog and
                            // goes back to the main menu, so a partial write is reported instead
                            // of being reported as success.
                            Dialog dialogFail = new Dialog(0, Language.TranslateText("失敗", true));
                            dialogFail.SetText(Language.TranslateText("受信データの書き込みに失敗しました。", true));
                            dialogFail.Show();
                            this.ChangeState(0);
                            return true;
                        }
                        Dialog dialog2 = new Dialog(0, Language.TranslateText("完了", true));
                        // The completion text gets an extra line saying the app will close when
                        // RESTART_FLAG is set.
                        dialog2.SetText(Language.TranslateText("受信完了しました。", true) + (RESTART_FLAG ? Language.TranslateText("\nアプリを終了します", true) : ""));
                        dialog2.Show();
                        if (RESTART_FLAG)
                        {
                            // After system-level data has been replaced, every form is removed
                            // instead of returning to the previous one.
                            return this.formMan_.RemoveAllForms();
                        }
                        return this.Pop();
                    }
                    else
                    {
                        //失敗
                        if (this.errorCode_ == -200)//コードがサーバーエラー表示なので該当なしに仕様変更
                        {
                            // The server's -200 code is shown as "no matching data" with no retry,
                            // since retrying the same code would fail the same way.
                            Dialog dialogError = new Dialog(0, Language.TranslateText("失敗", true));
                            dialogError.SetText(Language.TranslateText("該当するデータが存在しません。", true));
                            dialogError.Show();
                            this.ChangeState(0);
                            return true;
                        }
                        else
                        {

                            // Any other failure offers a retry, which resumes from the chunks
                            // still left in task_.
                            this.ShowDialog(Language.TranslateText("エラーが発生しました\nリトライしますか？", true), Language.TranslateText("はい\tいいえ", true));
                            return true;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Callback for the inquiry-code panel and the debug shortcut. A null id leaves everything
        /// unchanged. Any other value, even an empty string, resets the queue and starts Run in the
        /// receive state.
        /// </summary>
        private void SetReceiveDataInfo(string dataId)
        {
            if (dataId == null)
            {
                return;
            }
            if (dataId != null)
            {
                // Clears task_ so Run first asks for the total size of this id before fetching
                // chunks.
                this.send_ = this.select_;
                this.task_ = null;
                this.taskMax_ = 0;
                this.recvDataId_ = dataId;
                this.ChangeState(STATE_RECV);
                this.th_ = new JThread(this);
                this.th_.Start();
            }
            return;
        }

        /// <summary>
        /// Draws the base form, then the content through _draw. The finally block puts the origin
        /// back at 0,0 even if _draw throws.
        /// </summary>
        public override void Draw(Graphics g)
        {
            base.Draw(g);
            int x = 0;
            int y = 0;

            g.SetOrigin(x, y);
            try
            {
                this._draw(g);
            }
            finally
            {
                g.SetOrigin(0, 0);
            }
        }

        /// <summary>
        /// Draws the window and either the menu rows or a progress screen. It draws nothing when
        /// another form is on top. The window height comes from the rows: 48 plus 35 for each slot
        /// row and 19 for each other row. With ids 0, -1, -2, -3 and -4 that gives 48 + 35 + 4 × 19
        /// = 159.
        /// </summary>
        private void _draw(Graphics g)
        {
            if (!apdat_.IsTopForm(this))
            {
                return;
            }
            int i = 48;

            for (int i2 = 0; i2 < this.commands_.Size(); i2++)
            {
                int i3 = JInteger.ParseInt(((string[])this.commands_.ElementAt(i2))[0]);
                if (i3 >= 0)
                {
                    i += 35;
                }
                else
                {
                    i += 19;
                }
            }
            // If DrawWindow throws, the same layout array is built by hand: a window 220 wide at
            // (10, 15), with the inner box 6 in from the sides and top and 21 up from the bottom.
            int[] _DrawWindow = null;
            try
            {
                _DrawWindow = DrawWindow(g, 220, i, Language.TranslateText("お問合せﾃﾞｰﾀの送信", true), 6, 6, 21, 80, WNDFLAG_BOX);
            }
            catch (System.Exception e)
            {
                _DrawWindow = new int[WNDRET_BOX_END];
                _DrawWindow[WNDRET_TOP] = 15;
                _DrawWindow[WNDRET_LEFT] = 10;
                _DrawWindow[WNDRET_RIGHT] = _DrawWindow[WNDRET_LEFT] + 220;
                _DrawWindow[WNDRET_BOTTOM] = _DrawWindow[WNDRET_TOP] + i - 15;
                _DrawWindow[WNDRET_BOX_LEFT] = _DrawWindow[WNDRET_LEFT] + 6;
                _DrawWindow[WNDRET_BOX_RIGHT] = _DrawWindow[WNDRET_RIGHT] - 6;
                _DrawWindow[WNDRET_BOX_TOP] = _DrawWindow[WNDRET_TOP] + 6;
                _DrawWindow[WNDRET_BOX_BOTTOM] = _DrawWindow[WNDRET_BOTTOM] - 21;
            }
            int x = _DrawWindow[WNDRET_BOX_LEFT] + 10;
            int i5 = 0;
            i5 = _DrawWindow[WNDRET_BOX_TOP] + 6;
            if (this.state_ == STATE_MAIN)
            {
                for (int i6 = 0; i6 < this.commands_.Size();)
                {
                    string[] strArr = (string[])this.commands_.ElementAt(i6);
                    // z is true for selectable rows. It picks dark text instead of grey, and it
                    // decides whether the size and the slot details are drawn.
                    bool z = strArr.Length > 2;
                    int id = JInteger.ParseInt(strArr[0]);
                    string str = strArr[1];
                    int i7 = _DrawWindow[WNDRET_BOX_LEFT] + 10;
                    int i8 = _DrawWindow[WNDRET_BOX_RIGHT] - _DrawWindow[WNDRET_BOX_LEFT] - 20;
                    int i9 = 0;
                    // Slot rows are 16 pixels taller, so the highlight box is 32 high for them and
                    // 16 for other rows.
                    if (id >= 0)
                    {
                        i9 += 16;
                    }
                    // Each row also gets a touch area tagged with 131072 OR the row index.
                    // GetTouchValue and SetTouchValue read that tag back to select the row.
                    if (this.select_ == i6)
                    {
                        g.SetColor(200, 200, 255);
                        g.FillRect(i7 - 6, i5 - 2, i8 + 12, i9 + 16);
                    }

                    // タッチエリア
                    GameView.AddTouch(g, 3, i7 - 6, i5 - 2, i8 + 12, 16, (131072 | i6), bririlin.unity.surface.TouchOption.Create().Margin(0, 0, 10, i9 + 10));

                    if (z)
                    {
                        g.SetColor(30, 30, 30);
                    }
                    else
                    {
                        g.SetColor(128, 128, 128);
                    }

                    if (id >= 0)
                    {
                        // Slot labels are indented by 20. A slot without data has no second line,
                        // so its label is moved down 10 to sit centred in the taller row.
                        g.DrawString(str, x + 20, i5 + (!z ? 10 : 0));
                    }
                    else
                    {
                        g.DrawString(str, x, i5);
                    }

                    if (z && JInteger.ParseInt(strArr[2]) != -1)
                    {
                        // Sizes are rounded up to whole kilobytes: 1500 bytes gives (1500 + 1023)
                        // / 1024 = 2, shown as "2k". A size of 0 shows as "0k".
                        g.DrawString((string)("" + ((JInteger.ParseInt(strArr[2]) + 1023) / 1024) + "k"), _DrawWindow[WNDRET_BOX_RIGHT] - 10, i5, 4);
                    }

                    if (id >= 0)
                    {
                        // For a slot with data, this draws the stored slot name; for an empty slot
                        // it draws an empty string.
                        g.DrawString(!z ? "" : strArr[3], 110f, i5, 2);
                    }
                    int i10 = i5 - 2;
                    if (id >= 0)
                    {
                        i10 += 8;
                    }

                    // The slot's second line sits 16 lower and shows an icon chosen by id / 10 and
                    // the amount from element 5. Drawing errors for the icon are ignored, so a
                    // missing resource does not stop the menu from drawing.
                    if (id >= 0)
                    {
                        i5 += 16;
                        try
                        {
                            apdat_.resCom_.DrawSeb(g, (float)(x - 1), (float)(i5 - 8), 83, id / 10);
                        }
                        catch (System.Exception th)
                        {
                        }
                        if (z)
                        {
                            int i11 = JInteger.ParseInt(strArr[4]);
                            g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                            int i12 = i11;
                            int i13 = i12 / 60 / 60;
                            int i14 = (i12 - ((i13 * 60) * 60)) / 60;
                            g.DrawString(YEN(JLong.ParseLong(strArr[5])), _DrawWindow[WNDRET_BOX_RIGHT] - 10, i5, 4);
                        }
                    }
                    // The cursor sprite is drawn only on the selected row while the form is
                    // active, and Frame advances its animation once per draw.
                    if (this.select_ == i6 && Active())
                    {
                        try
                        {
                            apdat_.resCom_.seb[4].Draw(g, i7 - 8, i10 + 9, apdat_.resCom_.img, -1);
                        }
                        catch (System.Exception th2)
                        {
                        }
                        try
                        {
                            apdat_.resCom_.seb[4].Frame();
                        }
                        catch (System.Exception th3)
                        {
                        }
                    }
                    // A divider line and 3 extra pixels separate each row from the next, except
                    // after the last row.
                    if (i6 < this.commands_.Size() - 1)
                    {
                        g.SetColor(Graphics.GetColorOfRGB(206, 187, 153));
                        g.DrawLine(_DrawWindow[WNDRET_BOX_LEFT] + 2, i5 + 15, _DrawWindow[WNDRET_BOX_RIGHT] - 3, i5 + 15, 1f);
                        i5 += 3;
                    }
                    i6++;
                    i5 += 16;
                }
                // The footer hint is placed at the footer position below the box, not after the
                // last row.
                i5 = MyFormBase.GetBoxFooterY(_DrawWindow[WNDRET_BOX_BOTTOM]);
                g.SetColor(60, 100, 200);
                g.DrawString(Language.TranslateText("送る内容を選んでください", true), 120f, i5, 2);
            }
            else if (this.state_ == STATE_SEND)
            {

                // Centres a two-line block (28 pixels) vertically inside the box.
                i5 = _DrawWindow[WNDRET_BOX_TOP] + ((_DrawWindow[WNDRET_BOX_BOTTOM] - _DrawWindow[WNDRET_BOX_TOP] - 28) / 2);
                Font font = g.GetFont(null);
                g.SetColor(30, 30, 30);
                string str2 = system.BririlinText.LT(Language.TranslateText("データの送信中", true));
                string dotStr = "";
                // Dot count follows frame_ % 16: values 0 to 4 give no dots, 5 to 8 one dot, 9 to
                // 12 two and 13 to 15 three.
                for (int n = 4; n < (this.frame_ % 16); n += 4)
                {
                    dotStr += ".";
                }
                int percent = 0;
                // The percentage counts chunks already removed from the queue: with taskMax_ 3 and
                // one chunk left, (3 - 1) × 100 / 3 gives 66%. It stays at 0 until a queue exists,
                // which avoids dividing by zero.
                if (this.taskMax_ != 0)
                {
                    percent = (((this.taskMax_ - (this.task_ != null ? this.task_.Size() : 0)) * 100) / this.taskMax_);
                }

                g.DrawString(str2 + dotStr, 105f - font.StringWidthF(str2) / 2, i5);
                g.DrawString(percent + "%", 105f + font.StringWidthF(str2) / 2 + 19, i5);

                str2 = Language.TranslateText("電源キーを押さないでください。", true);
                g.DrawString(str2, 120f, i5 + 16, 2);
            }
            else if (this.state_ == STATE_RECV)
            {
                // Same layout as the sending screen. Here taskMax_ is set only after the size
                // request succeeds, so the percentage shows 0 until then.
                i5 = _DrawWindow[WNDRET_BOX_TOP] + ((_DrawWindow[WNDRET_BOX_BOTTOM] - _DrawWindow[WNDRET_BOX_TOP] - 28) / 2);
                Font font = g.GetFont(null);
                g.SetColor(30, 30, 30);
                string str2 = Language.TranslateText("データの受信中", true);
                string dotStr = "";
                for (int n = 4; n < (this.frame_ % 16); n += 4)
                {
                    dotStr += ".";
                }
                int percent = 0;
                if (this.taskMax_ != 0)
                {
                    percent = (((this.taskMax_ - (this.task_ != null ? this.task_.Size() : 0)) * 100) / this.taskMax_);
                }
                g.DrawString(str2 + dotStr, 105f - font.StringWidthF(str2) / 2, i5);
                g.DrawString(percent + "%", 105f + font.StringWidthF(str2) / 2 + 19, i5);
                str2 = Language.TranslateText("電源キーを押さないでください。", true);
                g.DrawString(str2, 120f, i5 + 16, 2);
            }
        }

        public override bool Resume()
        {
            base.Resume();
            return true;
        }

        public override bool Finish()
        {
            base.Finish();
            return true;
        }

        // 画面遷移
        private void ChangeState(int state)
        {
            // state_ must be set first, because SetSoftLabel looks up the labels by the current
            // state.
            state_ = state;
            SetSoftLabel();
        }

        /// <summary>
        /// Sets the left and right soft labels from the pair in softLabels_ for the current state.
        /// The main state uses labels 0 and 3; the send and receive states use label 0 for both.
        /// </summary>
        private void SetSoftLabel()
        {
            int[] softLabPos = softLabels_[state_];
            if (softLabPos == null)
            {
                return;
            }

            int left = softLabPos[0];
            int right = softLabPos[1];
            SetSoftLabel(main.AppData.softLabels_[left], main.AppData.softLabels_[right], null, null);
        }

        /// <summary>
        /// Asks a question with a tab-separated button list. When apdat_.resCom_ is set, the
        /// question goes through Push. Otherwise a blocking dialog is shown and its answer is
        /// stored at once as a new dialog_, which the next Update handles.
        /// </summary>
        internal void ShowDialog(string text, string buttons)
        {
            if (apdat_.resCom_ != null)
            {
                this.Push(text, buttons);
            }
            else
            {
                // A tab in the button text means two choices, so dialog type 3 is used. A single
                // button uses type 0 and leaves dialog_ unchanged.
                int type = 0;
                if (buttons.IndexOf('\t') != -1)
                {
                    type = 3;
                }
                Dialog dialog = new Dialog(type, Language.TranslateText("メッセージ", true));
                dialog.SetText(text);
                int result = dialog.Show();
                if (type == 3)
                {
                    this.dialog_ = new SubForm(1);
                    // Result 4 from a two-button dialog is mapped to 0 (yes). Every other result
                    // becomes 1, so closing the dialog counts as no.
                    if (result == 4)
                    {
                        this.dialog_.result_ = 0;
                        return;
                    }
                    else
                    {
                        this.dialog_.result_ = 1;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Worker body for both transfers. It uses state_ to choose uploading (1) or downloading
        /// (2). Each chunk leaves task_ only after its request returns, so a failed run can be
        /// resumed by calling Run again with the same queue. Every exception is caught, so the only
        /// outcome is succeed_ and the error fields, followed by th_ being set to null.
        /// </summary>
        public void Run() // JRunnable
        {
            try
            {
                // Waits 100 ms before starting the transfer.
                JThread.Sleep(100);
            }
            catch (System.Threading.ThreadAbortException th)
            {
            }

            bool httpError = false;
            // Resets the error fields at the start of each run, so codes from an earlier attempt
            // are not carried over.
            this.errorCode_ = -2;
            this.errorText_ = null;
            try
            {
                if (this.state_ == 1)
                {
                    string tmp = bririlin.common.cfg.Config.URL_SP;
                    string postUrl = tmp + "&ver=" + main.AppData.APPLI_VERSION;
                    // The upload queue is built only on the first attempt. A retry keeps whatever
                    // chunks are still waiting.
                    if (this.task_ == null)
                    {
                        MakeSendDataTask();
                    }
                    system.BririlinService bririlinService = system.BririlinService.GetInstance();
                    BillingManager purchaseManager = BillingManager.GetInstance();
                    // Makes sure the user is logged in and the purchase registration has been done
                    // before posting data, presumably because the info text includes the user and
                    // purchase details.
                    if (!bririlinService.IsLogin())
                    {
                        bririlinService.ConnectLogin(true, false);
                    }
                    purchaseManager.ConnectRegistMarketPurchase();
                    // ●データ送信
                    while (this.task_.Size() > 0)
                    {
                        object[] objArr = (object[])this.task_.ElementAt(0);
                        // Each chunk is posted with its file kind, its index within that kind and
                        // the session timestamp, so the server can put the info text and the save
                        // pieces back together.
                        bririlin.unity.io.Http.Connect(postUrl + "&file=" + objArr[1] + "&index=" + objArr[2] + "&date=(" + date_ + ")", (byte[])objArr[0], true);
                        // Drops the chunk's byte array before the entry is removed, so its memory
                        // can be reclaimed.
                        objArr[0] = null;
                        this.task_.RemoveElementAt(0);
                    }
                }
                else if (this.state_ == 2)
                {
                    string tmp = bririlin.common.cfg.Config.URL_SP;
                    string str3 = tmp + "&ver=" + main.AppData.APPLI_VERSION;
                    // An empty id loads the default save.bin; otherwise the file is the inquiry
                    // code plus ".bin", for example "&load=ABC123.bin".
                    if (StringEx.Length(this.recvDataId_) == 0)
                    {
                        str3 += "&load=save.bin";
                    }
                    else
                    {
                        str3 = str3 + "&load=" + this.recvDataId_ + ".bin";
                    }
                    // The first attempt asks for the file size (size=1). The reply is either a
                    // line starting with the NG marker, followed by an error code line and a text
                    // line, or the size as a decimal number.
                    if (this.task_ == null)
                    {
                        byte[] connect = bririlin.unity.io.Http.Connect(str3 + "&size=1", null, false);
                        // NG = 78,71  -> 失敗
                        if (1 < connect.Length && connect[0] == 78 && connect[1] == 71)
                        {
                            string[] sp = StringUtil.Split(JString.New(connect), "\n");
                            if (1 < sp.Length)
                            {
                                // A server-reported code is stored, and httpError stops the catch
                                // block from replacing it with the last HTTP status.
                                this.errorCode_ = JInteger.ParseInt(sp[1]);
                            }
                            if (2 < sp.Length)
                            {
                                this.errorText_ = sp[2];
                            }
                            httpError = true;
                            // 通信エラー
                            throw new System.IO.IOException();
                        }
                        // A size that is not a number throws from ParseInt and ends up in the
                        // catch block like any other failure. A negative size is rejected
                        // explicitly.
                        int num2 = JInteger.ParseInt(JString.New(connect));
                        if (num2 < 0)
                        {
                            // 通信エラー
                            throw new System.IO.IOException();
                        }
                        this.task_ = new java.util.Vector();
                        // Splits the size into ranges of at most 51200 bytes. For example, 120000
                        // bytes gives [0, 51200], [51200, 51200] and [102400, 16800], so taskMax_
                        // is 3, and recv_ is allocated at the full size.
                        for (int i = 0; i < num2; i += 51200)
                        {
                            int num4 = 51200;
                            if (i + num4 > num2)
                            {
                                num4 = num2 - i;
                            }
                            this.task_.Add(new int[] { i, num4 });
                        }
                        this.taskMax_ = this.task_.Size();
                        this.recv_ = new byte[num2];
                    }
                    while (this.task_.Size() > 0)
                    {
                        // 1([スタートアドレス], [長さ]) 
                        int[] iArr = (int[])this.task_.ElementAt(0);
                        // Requests one range by start position and length, and handles an NG reply
                        // the same way as the size request does.
                        byte[] connect = bririlin.unity.io.Http.Connect(str3 + "&pos=" + iArr[0] + "&len=" + iArr[1], null, false);
                        // NG = 78,71  -> 失敗
                        if (1 < connect.Length && connect[0] == 78 && connect[1] == 71)
                        {
                            string[] sp = StringUtil.Split(JString.New(connect), "\n");
                            if (1 < sp.Length)
                            {
                                this.errorCode_ = JInteger.ParseInt(sp[1]);
                            }
                            if (2 < sp.Length)
                            {
                                this.errorText_ = sp[2];
                            }
                            httpError = true;
                            // 通信エラー
                            throw new System.IO.IOException();
                        }
                        // A chunk must have exactly the requested length and must fit inside
                        // recv_. Otherwise the run fails, and the range stays queued for a retry.
                        if (connect.Length != iArr[1] || iArr[0] + connect.Length > this.recv_.Length)
                        {
                            // 通信エラー
                            throw new System.IO.IOException();
                        }
                        // Copies the chunk to its offset in recv_ and only then removes the range
                        // from the queue.
                        JSystem.Arraycopy(connect, 0, this.recv_, iArr[0], connect.Length);
                        this.task_.RemoveElementAt(0);
                    }
                    // After a full download by inquiry code, a delete request for that file is
                    // sent; the default save.bin is never deleted. If the delete fails, the whole
                    // run is reported as failed.
                    if (StringEx.Length(this.recvDataId_) > 0)
                    {
                        bririlin.unity.io.Http.Connect(bririlin.common.cfg.Config.URL_SP + "&ver=" + main.AppData.APPLI_VERSION + "&delete=" + this.recvDataId_ + ".bin", null, true);
                    }
                }
                // Reached only when every chunk has been handled and no exception was thrown.
                this.succeed_ = true;
            }
            catch (System.Exception th2)
            {
                this.succeed_ = false;

                // Without a server-reported NG error, the last HTTP error code and URL are used
                // instead.
                if (!httpError)
                {
                    this.errorCode_ = bririlin.unity.io.Http.GetErrorCode();
                    this.errorText_ = bririlin.unity.io.Http.GetErrorUrl();
                }

                if (bririlin.common.cfg.Config.PRINT)
                {
                    bririlin.unity.util.Log.Info(th2);
                }


            }
            // Clearing th_ is what Update waits for, so it must stay the last step, after succeed_
            // and the error fields are set.
            this.th_ = null;
        }

        /// <summary>
        /// サーバー送信
        /// </summary>
        internal void MakeSendDataTask()
        {
            // Builds the upload queue for the row stored in send_: first an info text chunk, then
            // the packed save data split into chunks of at most 51200 bytes. It sets taskMax_ to
            // the total number of chunks.
            string[] strArr = (string[])this.commands_.ElementAt(this.send_);
            int i = JInteger.ParseInt(strArr[0]);
            // Starts the version field with the app version, followed by a value read from the
            // saved record, or "e" if that record cannot be read or parsed.
            string str = JString.ValueOf(main.AppData.APPLI_VERSION);
            try
            {

                if (StringEx.Length(str) > 0)
                {
                    str += ",";
                }
                byte[] ReadRecord = RecordStore.ReadRecord(0, 1);
                bririlin.unity.util.Property property = new bririlin.unity.util.Property(main.AppData.defSaveP_, main.AppData.defSaveI_, main.AppData.defSaveL_, main.AppData.defSaveS_, main.AppData.defSaveB_);
                property.Load(ReadRecord);
                property.DisposeBin();
                str = str + property.ints[10];
            }
            catch (System.Exception th)
            {
                str += "e";
            }
            int i3 = apdat_.sysSave_.ints[6];
            long plong = JLong.ParseLong(apdat_.sysSave_.strs[4]);
            string str3 = apdat_.sysSave_.strs[2];
            int i4 = apdat_.sysSave_.ints[23];
            int i5 = apdat_.sysSave_.ints[22];
            int i6 = i3;
            // Converts play seconds to h:mm:ss: 3725 seconds gives 1 hour, 2 minutes and 5
            // seconds, written as "1:02:05".
            int i7 = i6 / 60 / 60;
            int i8 = (i6 - ((i7 * 60) * 60)) / 60;
            // Builds the newline-separated info text. It holds the platform, a value from the
            // system save, the version field, the stored error text, the slot name with its loop
            // count and play mode, the play time, and whether ints[21] is 0 together with the
            // cheat check.
            string str4 = "" + "dev=" + apdat_.platform_ + "\nfirst" + apdat_.sysSave_.ints[15] + "\nver" + str + "\nerr=" + apdat_.sysSave_.strs[6] + "\ninfo= [ " + str3 + " " + i5 + "周 " + game.Player.SEND_PLAY_MODE[i4] + " ] " + i7 + ":" + StringUtil.FormatString("" + i8, 2, '0') + ":" + StringUtil.FormatString("" + (i6 % 60), 2, '0') + "\nstate=" + (apdat_.sysSave_.ints[21] == 0) + "," + apdat_.IsCheater() + "\n";
            // When a campaign log exists, each entry adds a line with its time and time zone.
            if (apdat_.campaignLog_ != null)
            {
                str4 = str4 + "\nキャンペーンログ\n";
                foreach (game.CampaignLog current in apdat_.campaignLog_)
                {
                    str4 = str4 + current.GetTime() + "\t" + current.timeZone_ + "\n";
                }
            }
            // The info text ends with the kind of data sent. It is "system" for -1 and "all" for
            // -2. For other ids it is "auto" when id / 10 is 1 and "save" otherwise, numbered id %
            // 10 + 1, so id 12 gives "auto3" and id 0 gives "save1".
            if (i == -1)
            {
                str4 += "system";
            }
            else if (i == -2)
            {
                str4 += "all";
            }
            else if (i / 10 == 1)
            {
                str4 = str4 + "auto" + (i % 10 + 1);
            }
            else
            {
                str4 = str4 + "save" + (i % 10 + 1);
            }

            // userIdの通知
            string userId = system.BririlinService.GetInstance().GetUserId();
            // Adds the service user id and friend id, then one line for each purchase record, so
            // support can match the upload to an account.
            string friendId = system.BririlinService.GetInstance().GetFriendId();

            str4 = str4 + "\nuserId=" + userId;
            str4 = str4 + "\nfriendId=" + friendId;

            // purchaseManager
            BillingManager purchaseManager = BillingManager.GetInstance();
            java.util.Vector purchaseLog = purchaseManager.GetPurchaseLog();
            if (purchaseLog != null)
            {
                for (int index = 0; index < purchaseLog.Size(); index++)
                {
                    system.billing.ui.PurchaseRecord purchase = (PurchaseRecord)purchaseLog.ElementAt(index);
                    str4 = str4 + "\n" + purchase.ToString();
                }
            }

            // The binary payload starts with a four-byte prefix, a version byte and the APPLI_TYPE
            // byte, followed by a kind byte and its length-prefixed blobs. The receive branch of
            // Update reads this same layout back.
            bririlin.unity.io.ByteListOutputStream byteListOutputStream = new bririlin.unity.io.ByteListOutputStream();
            bririlin.unity.util.StreamUtil.WriteByte(byteListOutputStream, (sbyte)115);
            bririlin.unity.util.StreamUtil.WriteByte(byteListOutputStream, (sbyte)97);
            bririlin.unity.util.StreamUtil.WriteByte(byteListOutputStream, (sbyte)118);
            bririlin.unity.util.StreamUtil.WriteByte(byteListOutputStream, (sbyte)101);
            bririlin.unity.util.StreamUtil.WriteByte(byteListOutputStream, (sbyte)48); // version
            bririlin.unity.util.StreamUtil.WriteByte(byteListOutputStream, (sbyte)bririlin.common.cfg.Config.APPLI_TYPE);
            // For a slot, record 1 of store 0 is written as one blob after the slot id byte.
            if (i >= 0)
            {
                try
                {
                    byte[] ReadRecord = RecordStore.ReadRecord(0, 1);
                    bririlin.unity.util.StreamUtil.WriteByte(byteListOutputStream, (sbyte)i);
                    bririlin.unity.util.StreamUtil.Write(byteListOutputStream, ReadRecord, true);
                }
                catch (System.Exception th)
                {
                    // If the slot record cannot be read, the reason is added to the info text and
                    // i becomes -1, so a full system dump is sent instead. No slot byte has been
                    // written at that point, so the layout stays consistent.
                    str4 = str4 + "\nfailed-read[" + th.ToString() + "]";
                    i = -1;
                }
            }
            if (i == -1)
            {
                bririlin.unity.util.StreamUtil.WriteByte(byteListOutputStream, (sbyte)i);
                // For -1, APPLI_TYPE 0 sends scratch pad 0 as one blob; other types send every
                // record of store 0 in order. Record 0 comes first, which matches the restore code
                // that holds back the first blob.
                if (bririlin.common.cfg.Config.APPLI_TYPE == 0)
                {
                    byte[] array2 = ScratchPad.ReadByteArray(0, 0, ScratchPad.GetSPSize(0));
                    bririlin.unity.util.StreamUtil.Write(byteListOutputStream, array2, true);
                }
                else
                {
                    RecordStore recordStore = null;
                    try
                    {
                        recordStore = RecordStore.OpenRecordStore(0);
                        int numRecords = recordStore.GetNumRecords();
                        for (int j = 0; j < numRecords; j++)
                        {
                            bririlin.unity.util.StreamUtil.Write(byteListOutputStream, recordStore.ReadRecord(j), true);
                        }
                    }
                    finally
                    {
                        if (recordStore != null)
                        {
                            recordStore.CloseRecordStore();
                        }
                        recordStore = null;
                    }
                }
            }
            // For -2, scratch pads 0 and 1 are sent in that order, the same order the restore code
            // writes them back.
            if (i == -2)
            {
                bririlin.unity.util.StreamUtil.WriteByte(byteListOutputStream, (sbyte)i);
                byte[] array5 = null;
                array5 = ScratchPad.ReadByteArray(0, 0, ScratchPad.GetSPSize(0));
                bririlin.unity.util.StreamUtil.Write(byteListOutputStream, array5, true);
                array5 = null;
                array5 = ScratchPad.ReadByteArray(1, 0, ScratchPad.GetSPSize(1));
                bririlin.unity.util.StreamUtil.Write(byteListOutputStream, array5, true);
            }
            // The info text is always queued first, as file "info" with index 0.
            this.task_ = new java.util.Vector();
            this.task_.Add(new object[] { StringEx.GetBytes(str4), "info", "0" });
            int j2 = 0;
            int index2 = 0;
            // Cuts the payload into pieces of at most 51200 bytes. For example, 120000 bytes gives
            // save chunks 0, 1 and 2 with sizes 51200, 51200 and 17600, so taskMax_ becomes 4
            // including the info chunk.
            while (j2 < byteListOutputStream.Size())
            {
                int count = byteListOutputStream.Size() - j2;
                if (count > 51200)
                {
                    count = 51200;
                }
                this.task_.Add(new object[] { byteListOutputStream.ToByteArray(j2, count), "save", JString.ValueOf(index2) });
                j2 += 51200;
                index2++;
            }
            this.taskMax_ = this.task_.Size();
        }

        /// <summary>
        /// Masking with 4294901760 keeps only the upper 16 bits, so any touch area tagged 131072 |
        /// index returns the current selection. Other types go to the base form.
        /// </summary>
        public override int GetTouchValue(int type, int index)
        {
            type = (int)(type & 4294901760L);
            switch (type)
            {
                case 131072:
                    return this.select_;
            }
            return base.GetTouchValue(type, index);
        }

        /// <summary>
        /// Uses the same mask, so a touch on any menu row area sets select_ to the value it
        /// supplies. Other types are handled by the base form.
        /// </summary>
        public override void SetTouchValue(int type, int value)
        {
            type = (int)(type & 4294901760L);
            switch (type)
            {
                case 131072:
                    this.select_ = value;
                    break;
                default:
                    base.SetTouchValue(type, value);
                    break;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
