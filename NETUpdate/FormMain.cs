/*
 * Runs an unattended update inside a small splash window. One second after load, the timer tick
 * scans the build folder into a list of file records, sends that list with the group and package
 * names to a SOAP gateway, and gets back a script. The script runs through a ScriptEngine loaded
 * with the nested command classes, and those commands write their progress and failures into the
 * Activity and ErrorLog entries of a shared Packet. DoService signs every request and retries
 * through a dialog until the gateway answers without an Error element or the user aborts. The CoLo
 * and child commands call back into GetEngine, GetData and DoService to fetch and run nested
 * scripts, and at the end the form writes a Base64 log, may start a program, and closes itself
 * with OK.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;
using Library;

namespace NETUpdate
{
    /// <summary>
    /// The timer tick reads the public fields below, so they must be filled in before the form is
    /// shown. FormClosing cancels every close until the tick sets DialogResult to OK.
    /// </summary>
    public class FormMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Full path of the running executable. RPath is cut from it, and ReadFolder compares file
        /// paths against Application.ExecutablePath so that the updater skips its own file.
        /// </summary>
        private string EName;               // Executable Name - Full Path
        /// <summary>
        /// Folder of the executable, including its trailing separator. DoLog appends
        /// "NETUpdate.XML" to it directly, so the separator is required.
        /// </summary>
        public string RPath;                // Relative Path
        /// <summary>
        /// Written Base64-encoded into the Parameter element of every log, even when it is empty.
        /// </summary>
        public string MyParam;              // Startup Parameters
        public int Timeout;                 // Timeout-Value
        /// <summary>
        /// Endpoint assigned to ManagerSoap.Url on every DoService call. The nested CoLo and child
        /// requests use the same URL, although they carry their own gate and key.
        /// </summary>
        public string URL;                  // URL-Value
        /// <summary>
        /// Sent as the Gate element of the first request. It is also handed to the data, init,
        /// registry and roll commands, which build the per-build local folder and registry path
        /// from it together with BuildName.
        /// </summary>
        public string TheGate;              // Gate-Value
        /// <summary>
        /// Appended to the request XML only when the hash is computed. The key itself is not part
        /// of the text passed to the service.
        /// </summary>
        public string TheKey;               // Key-Value
        public string GroupName;            // Group-Value
        public string BuildName;            // Build-Value
        /// <summary>
        /// Root folder that GetData scans and that file commands prefix to script-relative names.
        /// Names are concatenated with no separator added, so this value needs a trailing
        /// separator: "C:\B" plus "a.dll" would give "C:\Ba.dll".
        /// </summary>
        public string BuildPath;            // Build Path
        /// <summary>
        /// Chooses the program to launch after a clean run. Any non-empty value other than "Null"
        /// (compared ignoring case) is started as given. "Null" suppresses the launch. An empty
        /// value lets the script's own string result decide.
        /// </summary>
        public string App;                  // Application-Value
        /// <summary>
        /// Proxy settings are read once in the constructor and applied to every ManagerSoap in
        /// DoService, so later changes to them are not seen during this run.
        /// </summary>
        private ProxyParamMachine ParamMachine;
        private ProxyParamUser ParamUser;

        #region Form Methods
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox PictureLogo;
        private System.Windows.Forms.Label LabelStatus;
        private System.Windows.Forms.Timer TimerMain;

        /// <summary>
        /// Sets every setting to empty or zero and loads both proxy parameter sets. The caller then
        /// assigns the public fields before the form loads.
        /// </summary>
        public FormMain()
        {
            // This call is required by the Windows.Forms Designer
            InitializeComponent();
            EName = Application.ExecutablePath;
            // Keeps everything up to and including the last separator. For "C:\Tools\Up.exe",
            // LastIndexOf returns 8, and Substring(0, 9) gives "C:\Tools\".
            RPath = EName.Substring(0, EName.LastIndexOf(Path.DirectorySeparatorChar) + 1);
            MyParam = System.String.Empty;
            Timeout = 0;
            URL = System.String.Empty;
            TheGate = System.String.Empty;
            TheKey = System.String.Empty;
            GroupName = System.String.Empty;
            BuildName = System.String.Empty;
            BuildPath = System.String.Empty;
            App = System.String.Empty;
            ParamMachine = new ProxyParamMachine();
            ParamMachine.Read();
            ParamUser = new ProxyParamUser();
            ParamUser.Read();
        }

        /// <summary>
        /// Only arms the timer. The work starts in the first tick, one second later, so the window
        /// and its logo appear before the long blocking update runs on the UI thread.
        /// </summary>
        private void FormMain_Load(object sender, System.EventArgs e)
        {
            TimerMain.Interval = 1000;
            TimerMain.Enabled = true;
            DoStatus("Initialize");
        }

        private void FormMain_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // DialogResult stays None until the tick sets OK just before its own Close. Until
            // then, any attempt by the user to close the window brings up the warning and is
            // cancelled.
            if (DialogResult == System.Windows.Forms.DialogResult.None)
            {
                MessageBox.Show(
                    this,
                    "It is strongly recommended that you allow\r\n" +
                    "this program to finish without interruption.",
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Performs the whole update once: scan, request the script, run it, report, log,
        /// optionally launch, then close.
        /// </summary>
        private void TimerMain_Tick(object sender, System.EventArgs e)
        {
            if (TimerMain.Enabled)
            {
                // Disabling the timer first stops re-entry. DoStatus calls Application.DoEvents
                // and the dialogs pump messages, and either could otherwise deliver another tick
                // while this one is still running.
                TimerMain.Enabled = false;
                string act_log = "Internet Update started but not completed.";
                // Writes a "started but not completed" record before any work begins. If the
                // process ends midway, NETUpdate.XML still shows an unfinished run; the DoLog call
                // after the work overwrites this record.
                DoLog(System.String.Empty, System.String.Empty, act_log);
                string activity = System.String.Empty;
                string errlog = System.String.Empty;
                string errfatal = System.String.Empty;
                string path = System.String.Empty;
                try
                {
                    // Scans BuildPath recursively into File elements. The same text is sent with
                    // the script request and handed to the engine as build data, which CoLoUpdate
                    // forwards with its own nested requests.
                    string req_data = GetData(BuildPath, new CallbackStatus(DoStatus));
                    DoStatus("Request script \"" + BuildName + "\"");
                    // With GroupName "G" and BuildName "P", the request starts with <Group
                    // Data="G" /><Package Data="P" /> and is followed by one File element per
                    // scanned file. The values are inserted without escaping.
                    string parameters = "<Group Data=\"" + GroupName + "\" /><Package Data=\"" + BuildName + "\" />" + req_data;
                    // DoService either returns a document with no Error element or throws once the
                    // user chooses Abort. That exception lands in the catch below as a fatal
                    // error.
                    XmlDocument doc = DoService(TheGate, TheKey, "Update", "GetScript", parameters);
                    string script = System.String.Empty;
                    // The script is the first text child of Data/Script; if there is none, script
                    // stays empty. A reply without these elements makes the indexer return null,
                    // and the ChildNodes access then throws into the fatal-error path.
                    XmlNodeList eles = doc["Data"]["Script"].ChildNodes;
                    for (int i = 0, eleslen = eles.Count; i < eleslen; i++)
                    {
                        if (eles[i].NodeType == XmlNodeType.Text)
                        {
                            script = eles[i].Value;
                            break;
                        }
                    }
                    // This Packet is the variable bank shared by every command in the script.
                    // Activity and ErrorLog are preset to empty so that commands can append to
                    // them through GetString.
                    Packet pack = new Packet();
                    pack["Activity"] = System.String.Empty;
                    pack["ErrorLog"] = System.String.Empty;
                    // The form's own methods are passed as callbacks. Commands built by this
                    // engine, above all CoLoUpdate and ChildUpdate, can then call DoService,
                    // GetData and GetEngine to fetch and run further scripts.
                    ScriptEngine engine = GetEngine(
                        TheGate,
                        TheKey,
                        GroupName,
                        BuildName,
                        BuildPath,
                        req_data,
                        new CallbackStatus(DoStatus),
                        new CallbackService(DoService),
                        new CallbackEngine(GetEngine),
                        new CallbackData(GetData));
                    // The script's return value matters only when it is a string, which is then
                    // read as a launch path relative to BuildPath.
                    object obj = engine.Process(script, pack);
                    activity = pack.GetString("Activity");
                    errlog = pack.GetString("ErrorLog");
                    // Any ErrorLog text shows the error dialog and leaves path empty, so nothing
                    // is launched. Otherwise App wins over the script result. For example, App
                    // "null" compares equal to "Null" ignoring case, path stays empty, and nothing
                    // starts.
                    if (errlog.Length > 0)
                    {
                        FormErrLog fel = new FormErrLog(errlog);
                        fel.ShowDialog(this);
                    }
                    else if (App.Length > 0)
                    {
                        if (System.String.Compare(App, "Null", true) != 0)
                        {
                            path = App;
                        }
                    }
                    else if (obj is string)
                    {
                        path = BuildPath + (string)obj;
                    }
                }
                catch (Exception err)
                {
                    // The message is kept for the log. If it contains both "Package" and "not
                    // found", the retired-software notice is shown instead of the generic fatal
                    // dialog. path is left empty in both cases, so no program is launched after a
                    // fatal error.
                    errfatal = err.Message;
                    if (errfatal.IndexOf("Package") != -1
                        && errfatal.IndexOf("not found") != -1)
                    {
                        string msg_title = "Error";
                        string msg_text =
                            "This software has been retired.\r\n\r\n" +
                            "Please uninstall it, then contact\r\n" +
                            "your provider for a new version.";
                        MessageBox.Show(this, msg_text, msg_title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        FormErrFatal fef = new FormErrFatal(errfatal);
                        fef.ShowDialog(this);
                    }
                }
                // Runs after success and after failure alike. DoLog replaces the earlier "started"
                // record with the activity text, the error log and the fatal message gathered
                // above.
                DoStatus("Complete");
                DoLog(activity, errlog, errfatal);
                if (path.Length > 0)
                {
                    // Process.Start hands the path to the shell, so it may name a program or any
                    // document with an associated handler.
                    System.Diagnostics.Process.Start(path);
                }
                // OK must be set before Close, or FormClosing would see None and cancel the close.
                DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();
            }
        }
        #endregion

        #region Support Methods
        /// <summary>
        /// Work runs on the UI thread, so DoEvents is what lets the label repaint. It also
        /// processes any other pending input, such as close attempts, which FormClosing then
        /// cancels.
        /// </summary>
        private void DoStatus(string text)
        {
            LabelStatus.Text = text;
            Application.DoEvents();
        }

        /// <summary>
        /// Builds a small XML log and replaces NETUpdate.XML next to the executable. Each section
        /// is UTF-8 encoded and then Base64 encoded, so its text cannot break the markup. Parameter
        /// is written every time; Activity, ErrorLog and ErrorFatal appear only when non-empty. For
        /// example, an activity of "Hi" becomes "SGk=".
        /// </summary>
        private void DoLog(
            string act_log,
            string err_log,
            string err_fatal)
        {
            UTF8Encoding code = new UTF8Encoding();
            string text = System.String.Empty;
            text += "<NETUpdate>\r\n";
            text += "\t<Parameter>\r\n" + Convert.ToBase64String(code.GetBytes(MyParam)) + "\r\n\t</Parameter>\r\n";
            if (act_log.Length > 0)
            {
                text += "\t<Activity>\r\n" + Convert.ToBase64String(code.GetBytes(act_log)) + "\r\n\t</Activity>\r\n";
            }
            if (err_log.Length > 0)
            {
                text += "\t<ErrorLog>\r\n" + Convert.ToBase64String(code.GetBytes(err_log)) + "\r\n\t</ErrorLog>\r\n";
            }
            if (err_fatal.Length > 0)
            {
                text += "\t<ErrorFatal>\r\n" + Convert.ToBase64String(code.GetBytes(err_fatal)) + "\r\n\t</ErrorFatal>\r\n";
            }
            text += "</NETUpdate>\r\n";
            byte[] bytes = code.GetBytes(text);
            int count = bytes.Length;
            // The old file is removed and a new one created. Any failure in this block is
            // swallowed, so the update continues even when the log cannot be written.
            string fn = RPath + "NETUpdate.XML";
            try
            {
                if (File.Exists(fn))
                {
                    // The read-only flag is cleared first because File.Delete throws on a
                    // read-only file.
                    if ((File.GetAttributes(fn) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        File.SetAttributes(fn, File.GetAttributes(fn) & ~FileAttributes.ReadOnly);
                    }
                    File.Delete(fn);
                }
                FileStream f = new FileStream(fn, FileMode.Create, FileAccess.Write);
                f.Write(bytes, 0, count);
                f.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends one command to the gateway and returns the parsed reply. The request text is
        /// collapsed and then hashed together with the key, and the result is passed alongside the
        /// request. Failures are not returned to the caller directly: each one opens a retry
        /// dialog, and only Abort ends the loop with an exception.
        /// </summary>
        private XmlDocument DoService(
            string the_gate,
            string the_key,
            string the_service,
            string the_command,
            string parameters)
        {
            string the_data = "<Data>\r\n" +
                "\t<Gate Data=\"" + the_gate + "\" />\r\n" +
                "\t<Service Data=\"" + the_service + "\" />\r\n" +
                "\t<Command Data=\"" + the_command + "\" />\r\n" +
                "\t<Parameter>\r\n" +
                parameters +
                "\t</Parameter>\r\n" +
                "</Data>\r\n";
            // Collapse runs before hashing, so the hash covers exactly the text that is sent.
            // Changing the request after this line would make the hash stop matching it.
            the_data = MyXMLText.Collapse(the_data);
            byte[] the_text = new UTF8Encoding().GetBytes(the_data + the_key);
            // The hash is MD5 over the UTF-8 bytes of the collapsed request followed by the key.
            // Its 16 bytes become 24 Base64 characters ending in "==".
            string the_hash = Convert.ToBase64String(new MD5CryptoServiceProvider().ComputeHash(the_text));
            XmlDocument xmldoc = new XmlDocument();
            ManagerSoap manager = new ManagerSoap();
            manager.Url = URL;
            // Each SOAP call waits up to 30000 ms, which is 30 seconds, before failing into the
            // retry dialog.
            manager.Timeout = 30000;
            ParamMachine.Setup(manager);
            ParamUser.Setup(manager);
            bool contact_provider = false;
            // The loop repeats the identical request and hash until a reply parses and carries no
            // Error element. Network failures, unparsable replies and gateway errors all take the
            // same dialog path. Abort rethrows the exception from the last attempt, and any other
            // dialog result tries again.
            while (!contact_provider)
            {
                // Clears what the previous failed attempt loaded, so a partial or error reply
                // cannot carry over into the next attempt.
                xmldoc.RemoveAll();
                try
                {
                    xmldoc.LoadXml(manager.Service(the_data, the_hash));
                    // A gateway Error element is turned into an exception whose message is its
                    // Data attribute. The tick's catch later searches that message for "Package"
                    // and "not found".
                    if (xmldoc["Data"]["Error"] != null)
                    {
                        throw new Exception(xmldoc["Data"]["Error"].GetAttribute("Data"));
                    }
                    contact_provider = true;
                }
                catch
                {
                    FormRetryFail rf = new FormRetryFail();
                    if (rf.ShowDialog(this) == DialogResult.Abort)
                    {
                        // A bare throw rethrows the caught exception itself, so callers see the
                        // gateway's message, for example the Error Data text.
                        throw;
                    }
                }
                Application.DoEvents();
            }
            return xmldoc;
        }

        /// <summary>
        /// Builds a new ScriptEngine on each call. Every command instance gets configured and then
        /// registered. Commands that use BuildPath work on the install folder; those that use
        /// the_gate and build_name work on that build's local data folder or user registry key. The
        /// tick calls this method directly, and nested CoLo and child commands reach it again
        /// through the get_engine callback with their own values.
        /// </summary>
        ScriptEngine GetEngine(
            string the_gate,
            string the_key,
            string group_name,
            string build_name,
            string build_path,
            string build_data,
            CallbackStatus do_status,
            CallbackService do_service,
            CallbackEngine get_engine,
            CallbackData get_data)
        {
            #region file
            // file
            MyFileExist file_exist = new MyFileExist();
            file_exist.BuildPath = build_path;
            MyFileCopy file_copy = new MyFileCopy();
            file_copy.BuildPath = build_path;
            // Each command's delegate field starts out null, and += on a null delegate just stores
            // the given callback, so each command ends up holding exactly the delegate passed in
            // here.
            file_copy.DoStatus += do_status;
            MyFileDelete file_delete = new MyFileDelete();
            file_delete.BuildPath = build_path;
            file_delete.DoStatus += do_status;
            MyFileRename file_rename = new MyFileRename();
            file_rename.BuildPath = build_path;
            file_rename.DoStatus += do_status;
            MyFileUpdate file_update = new MyFileUpdate();
            file_update.TheGate = the_gate;
            file_update.TheKey = the_key;
            file_update.GroupName = group_name;
            file_update.BuildName = build_name;
            file_update.BuildPath = build_path;
            file_update.DoStatus += do_status;
            file_update.DoService += do_service;
            // folder
            MyFolderMake folder_make = new MyFolderMake();
            folder_make.BuildPath = build_path;
            folder_make.DoStatus += do_status;
            MyTreeCopy tree_copy = new MyTreeCopy();
            tree_copy.BuildPath = build_path;
            tree_copy.DoStatus += do_status;
            #endregion

            #region data
            // data
            MyDataExist data_exist = new MyDataExist();
            data_exist.TheGate = the_gate;
            data_exist.BuildName = build_name;
            MyDataDelete data_delete = new MyDataDelete();
            data_delete.TheGate = the_gate;
            data_delete.BuildName = build_name;
            data_delete.DoStatus += do_status;
            MyDataRename data_rename = new MyDataRename();
            data_rename.TheGate = the_gate;
            data_rename.BuildName = build_name;
            MyDataExtract data_extract = new MyDataExtract();
            data_extract.TheGate = the_gate;
            data_extract.BuildName = build_name;
            data_extract.BuildPath = build_path;
            data_extract.DoStatus += do_status;
            // roll
            MyRollData roll_data = new MyRollData();
            roll_data.TheGate = the_gate;
            roll_data.BuildName = build_name;
            MyRollRegistry roll_registry = new MyRollRegistry();
            roll_registry.TheGate = the_gate;
            roll_registry.BuildName = build_name;
            #endregion

            #region init
            // init
            InitTokenGet initTG = new InitTokenGet();
            initTG.TheGate = the_gate;
            initTG.BuildName = build_name;
            InitTokenSet initTS = new InitTokenSet();
            initTS.TheGate = the_gate;
            initTS.BuildName = build_name;
            #endregion

            #region reg
            // reg
            RegistryGet regGet = new RegistryGet();
            regGet.TheGate = the_gate;
            regGet.BuildName = build_name;
            RegistrySet regSet = new RegistrySet();
            regSet.TheGate = the_gate;
            regSet.BuildName = build_name;
            #endregion

            #region desktop
            // desktop
            MyDeskExist desk_exist = new MyDeskExist();
            MyDeskDelete desk_delete = new MyDeskDelete();
            MyDeskUpdate desk_update = new MyDeskUpdate();
            desk_update.BuildPath = build_path;
            #endregion

            #region external

            // external
            MyExternal my_external = new MyExternal();
            my_external.BuildPath = build_path;

            #endregion

            #region cololib

            // cololib
            MyCoLoUpdate my_colo_update = new MyCoLoUpdate();
            my_colo_update.TheGate = the_gate;
            my_colo_update.TheKey = the_key;
            my_colo_update.DefGroup = group_name;
            my_colo_update.BuildPath = build_path;
            // Only CoLoUpdate receives build_data. Its nested requests reuse this build's file
            // list and folder, whereas ChildUpdate scans its own subfolder instead.
            my_colo_update.BuildData = build_data;
            my_colo_update.DoStatus += do_status;
            my_colo_update.DoService += do_service;
            my_colo_update.GetEngine += get_engine;
            my_colo_update.GetData += get_data;

            // childlib
            MyChildUpdate my_child_update = new MyChildUpdate();
            my_child_update.TheGate = the_gate;
            my_child_update.TheKey = the_key;
            my_child_update.DefGroup = group_name;
            my_child_update.BuildPath = build_path;
            my_child_update.DoStatus += do_status;
            my_child_update.DoService += do_service;
            my_child_update.GetEngine += get_engine;
            my_child_update.GetData += get_data;

            #endregion

            // Each command reports its script keyword through its Keyword property. The commands
            // from GetEngine's parameters are all registered here before the engine is returned.
            ScriptEngine engine = new ScriptEngine();
            #region file
            // file
            engine.Command(file_exist);
            engine.Command(file_copy);
            engine.Command(file_delete);
            engine.Command(file_rename);
            engine.Command(file_update);
            // folder
            engine.Command(folder_make);
            engine.Command(tree_copy);
            #endregion
            #region data
            // data
            engine.Command(data_exist);
            engine.Command(data_delete);
            engine.Command(data_rename);
            engine.Command(data_extract);
            // roll
            engine.Command(roll_data);
            engine.Command(roll_registry);
            #endregion
            #region init
            // init
            engine.Command(initTG);
            engine.Command(initTS);
            #endregion
            #region reg
            // reg
            engine.Command(regGet);
            engine.Command(regSet);
            #endregion
            #region desktop
            // desktop
            engine.Command(desk_exist);
            engine.Command(desk_delete);
            engine.Command(desk_update);
            #endregion
            #region external
            // external
            engine.Command(my_external);
            #endregion
            #region cololib
            // cololib
            engine.Command(my_colo_update);
            engine.Command(my_child_update);
            #endregion
            return engine;
        }

        /// <summary>
        /// Passing the same path as both root and current folder makes every reported name relative
        /// to the_path.
        /// </summary>
        private string GetData(
            string the_path,
            CallbackStatus do_status)
        {
            return ReadFolder(the_path, the_path, do_status);
        }

        /// <summary>
        /// Returns one File element per file, listing the files of this folder first and then
        /// recursing depth-first into each subfolder. Each file is read whole into memory to
        /// compute its CRC32. The name is the path with the root cut off: with root "C:\B\", the
        /// file "C:\B\sub\a.dll" is reported as "sub\a.dll".
        /// </summary>
        private string ReadFolder(
            string rpath,
            string fpath,
            CallbackStatus do_status)
        {
            string result = System.String.Empty;
            string[] files = Directory.GetFiles(fpath, "*.*");
            foreach (string file in files)
            {
                bool valid = true;
                // The running updater is left out by exact, case-sensitive string comparison. Its
                // own file therefore does not appear in the list sent to the gateway.
                if (file == Application.ExecutablePath)
                {
                    valid = false;
                }
                if (valid)
                {
                    string name = file.Substring(rpath.Length);
                    do_status("Read " + name);
                    DateTime date = File.GetLastWriteTime(file);
                    FileStream f = new FileStream(file, FileMode.Open, FileAccess.Read);
                    int size = (int)f.Length;
                    byte[] bytes = new byte[size];
                    f.Read(bytes, 0, size);
                    f.Close();
                    CRC32 crc32 = new CRC32();
                    // CRC32 is driven as Start, then DoData over all the bytes, then Stop, and
                    // only after that is the CRC property read.
                    crc32.Start();
                    crc32.DoData(bytes, size);
                    crc32.Stop();
                    long crc = crc32.CRC;
                    // Each attribute value goes through MyXMLEscape.Out. Date, size and CRC are
                    // formatted by MyConvert.ToString, the same helper the script side uses to
                    // write values.
                    result += "<File Name=\"" + MyXMLEscape.Out(name) + "\" Date=\"" + MyXMLEscape.Out(MyConvert.ToString(date)) + "\" Size=\"" + MyXMLEscape.Out(MyConvert.ToString(size)) + "\" CRC=\"" + MyXMLEscape.Out(MyConvert.ToString(crc)) + "\" />\r\n";
                }
            }
            {
                string[] dirs = Directory.GetDirectories(fpath, "*.*");
                foreach (string dir in dirs)
                {
                    // The subfolder path gets a trailing separator. That keeps
                    // Substring(rpath.Length) correct in deeper calls and lets the next level
                    // append file names directly.
                    result += ReadFolder(rpath, dir + Path.DirectorySeparatorChar, do_status);
                }
            }
            return result;
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// The client area is a fixed 406 by 176 pixels, with the logo at the top and the status
        /// label below it. TimerMain is created with its default Enabled of false and only starts
        /// when FormMain_Load enables it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.PictureLogo = new System.Windows.Forms.PictureBox();
            this.LabelStatus = new System.Windows.Forms.Label();
            this.TimerMain = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.PictureLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // PictureLogo
            // 
            this.PictureLogo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PictureLogo.Image = global::NETUpdate.Properties.Resources.Internet_Update;
            this.PictureLogo.Location = new System.Drawing.Point(4, 4);
            this.PictureLogo.Name = "PictureLogo";
            this.PictureLogo.Size = new System.Drawing.Size(400, 144);
            this.PictureLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.PictureLogo.TabIndex = 0;
            this.PictureLogo.TabStop = false;
            // 
            // LabelStatus
            // 
            this.LabelStatus.Location = new System.Drawing.Point(4, 152);
            this.LabelStatus.Name = "LabelStatus";
            this.LabelStatus.Size = new System.Drawing.Size(400, 20);
            this.LabelStatus.TabIndex = 1;
            // 
            // TimerMain
            // 
            this.TimerMain.Tick += new System.EventHandler(this.TimerMain_Tick);
            // 
            // FormMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(406, 176);
            this.Controls.Add(this.LabelStatus);
            this.Controls.Add(this.PictureLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Internet Update";
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.PictureLogo)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        #region ScriptCommand Classes
        #region File Classes
        #region MyFileExist
        /// <summary>
        /// FileExist takes a file name relative to BuildPath and a variable, and stores true or
        /// false in that variable. Any other number of words throws, which stops the script.
        /// </summary>
        protected class MyFileExist : ScriptCommand
        {
            public override string Keyword {
                get {
                    return "FileExist";
                }
            }

            public string BuildPath;

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 2)
                {
                    string fn = BuildPath + GetString((TextParseWord)words[0], bank);
                    object result = false;
                    if (File.Exists(fn))
                    {
                        result = true;
                    }
                    SetVariable((TextParseWord)words[1], bank, result);
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }
        }
        #endregion

        #region MyFileCopy
        /// <summary>
        /// FileCopy copies one file inside BuildPath and overwrites the destination. A missing
        /// source is skipped with no log entry. A failing copy adds an ErrorLog line instead of
        /// throwing, so the script continues.
        /// </summary>
        protected class MyFileCopy : ScriptCommand
        {
            public override string Keyword {
                get {
                    return "FileCopy";
                }
            }

            public string BuildPath;
            public CallbackStatus DoStatus;

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 2)
                {
                    string sfn = GetString((TextParseWord)words[0], bank);
                    string dfn = GetString((TextParseWord)words[1], bank);
                    string s = BuildPath + sfn;
                    string d = BuildPath + dfn;
                    if (File.Exists(s))
                    {
                        DoStatus("Copy " + sfn);
                        try
                        {
                            // The destination's read-only flag is cleared first because File.Copy
                            // with overwrite fails when the destination is read-only.
                            if (File.Exists(d)
                                && (File.GetAttributes(d) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            {
                                File.SetAttributes(d, File.GetAttributes(d) & ~FileAttributes.ReadOnly);
                            }
                            File.Copy(s, d, true);
                            bank["Activity"] = bank.GetString("Activity") + "Copy file \"" + sfn + "\" to \"" + dfn + "\" \r\n";
                        }
                        catch (Exception err)
                        {
                            bank["ErrorLog"] = bank.GetString("ErrorLog") + "Cannot copy file \"" + sfn + "\" to \"" + dfn + "\" {" + err.Message + "}\r\n";
                        }
                    }
                    // Resets the status line after the command, whether or not a copy took place.
                    DoStatus(System.String.Empty);
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }
        }
        #endregion

        #region MyFileDelete
        /// <summary>
        /// FileDelete deletes every file that matches a pattern relative to BuildPath, where
        /// wildcards are allowed only in the last segment. Each failed delete is logged, and the
        /// others still proceed.
        /// </summary>
        protected class MyFileDelete : ScriptCommand
        {
            public override string Keyword {
                get {
                    return "FileDelete";
                }
            }

            public string BuildPath;
            public CallbackStatus DoStatus;

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 1)
                {
                    string temp = BuildPath + GetString((TextParseWord)words[0], bank);
                    // The path is split at the last slash of either kind. With BuildPath "C:\B\"
                    // and "logs\*.tmp", the folder is "C:\B\logs\" and the filter is "*.tmp". A
                    // folder that does not exist makes GetFiles throw out of the command.
                    int slash = temp.LastIndexOfAny(new[] { '\\', '/' });
                    string folder = temp.Substring(0, slash + 1);
                    string filter = temp.Substring(slash + 1);
                    string[] filenames = Directory.GetFiles(folder, filter);
                    foreach (string filename in filenames)
                    {
                        string name = Path.GetFileName(filename);
                        DoStatus("Delete " + name);
                        try
                        {
                            if ((File.GetAttributes(filename) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            {
                                File.SetAttributes(filename, File.GetAttributes(filename) & ~FileAttributes.ReadOnly);
                            }
                            File.Delete(filename);
                            bank["Activity"] = bank.GetString("Activity") + "Delete file \"" + name + "\"\r\n";
                        }
                        catch (Exception err)
                        {
                            bank["ErrorLog"] = bank.GetString("ErrorLog") + "Cannot delete file \"" + name + "\" {" + err.Message + "}\r\n";
                        }
                    }
                    DoStatus(System.String.Empty);
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }
        }
        #endregion

        #region MyFileRename
        /// <summary>
        /// FileRename renames one file inside BuildPath and replaces any existing destination.
        /// File.Move does not overwrite, so the destination is deleted first. A missing source is
        /// skipped with no log entry.
        /// </summary>
        protected class MyFileRename : ScriptCommand
        {
            public override string Keyword {
                get {
                    return "FileRename";
                }
            }

            public string BuildPath;
            public CallbackStatus DoStatus;

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 2)
                {
                    string sfn = GetString((TextParseWord)words[0], bank);
                    string dfn = GetString((TextParseWord)words[1], bank);
                    string s = BuildPath + sfn;
                    string d = BuildPath + dfn;
                    if (File.Exists(s))
                    {
                        DoStatus("Rename " + sfn);
                        try
                        {
                            if (File.Exists(d))
                            {
                                if ((File.GetAttributes(d) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                {
                                    File.SetAttributes(d, File.GetAttributes(d) & ~FileAttributes.ReadOnly);
                                }
                                File.Delete(d);
                            }
                            File.Move(s, d);
                            bank["Activity"] = bank.GetString("Activity") + "Rename file \"" + sfn + "\" to \"" + dfn + "\" \r\n";
                        }
                        catch (Exception err)
                        {
                            bank["ErrorLog"] = bank.GetString("ErrorLog") + "Cannot rename file \"" + sfn + "\" to \"" + dfn + "\" {" + err.Message + "}\r\n";
                        }
                    }
                    DoStatus(System.String.Empty);
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }
        }
        #endregion

        #region MyFileUpdate
        /// <summary>
        /// FileUpdate takes five words: a file name, a tag, a date, a size and a CRC. It downloads
        /// the file's content through GetUpdate, decodes it, checks the CRC, writes it under
        /// BuildPath and stamps all three file times with the given date. Decoding and CRC failures
        /// throw and stop the script; write failures are only logged.
        /// </summary>
        protected class MyFileUpdate : ScriptCommand
        {
            public override string Keyword {
                get {
                    return "FileUpdate";
                }
            }

            public string TheGate;
            public string TheKey;
            public string GroupName;
            public string BuildName;
            public string BuildPath;
            public CallbackStatus DoStatus;
            public CallbackService DoService;

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 5)
                {
                    string the_file = GetString((TextParseWord)words[0], bank);
                    string the_tag = GetString((TextParseWord)words[1], bank);
                    DateTime the_date = GetDateTime((TextParseWord)words[2], bank);
                    GetInt64((TextParseWord)words[3], bank);    // the_size
                    long the_crc = GetInt64((TextParseWord)words[4], bank);
                    DoStatus("Request " + the_file);
                    string component = "<Group Data=\"" + GroupName + "\" /><Package Data=\"" + BuildName + "\" />" +
                        "<File Data=\"" + the_file + "\" /><Tag Data=\"" + the_tag + "\" />";
                    // The request names the group, package, file and tag. The gateway reply goes
                    // through the same retry dialog as the script request.
                    XmlDocument doc = DoService(TheGate, TheKey, "Update", "GetUpdate", component);
                    string data = System.String.Empty;
                    XmlNodeList eles = doc["Data"]["Update"].ChildNodes;
                    for (int i = 0, eleslen = eles.Count; i < eleslen; i++)
                    {
                        if (eles[i].NodeType == XmlNodeType.Text)
                        {
                            data = eles[i].Value;
                            break;
                        }
                    }
                    DoStatus("Update " + the_file);
                    // The content must start with one of the listed prefixes. The index of the
                    // first match selects the decoding, and the prefix is removed before decoding.
                    // For example, "$Build_1.0_Mode_0$QUJD" selects header 0, and "QUJD" decodes
                    // to the bytes of "ABC".
                    ArrayList headers = new ArrayList();
                    headers.Add("$Build_1.0_Mode_0$");
                    headers.Add("$Build_1.0_Mode_1$");
                    int header = -1;
                    for (int i = 0; i < headers.Count; i++)
                    {
                        string check = (string)headers[i];
                        if (data.StartsWith(check))
                        {
                            data = data.Substring(check.Length);
                            header = i;
                            break;
                        }
                    }
                    byte[] bytes;
                    switch (header)
                    {
                        case 0:
                            bytes = Convert.FromBase64String(data);
                            break;
                        case 1:
                            // Header 1 means the Base64 bytes are passed through CompLZW.CompOut
                            // before they are used as the file content.
                            bytes = CompLZW.CompOut(Convert.FromBase64String(data));
                            break;
                        default:
                            throw new Exception("Cannot decode file \"" + the_file + "\" {Unknown header}");
                    }
                    int length = bytes.Length;
                    CRC32 crc32 = new CRC32();
                    crc32.Start();
                    crc32.DoData(bytes, length);
                    crc32.Stop();
                    // The check happens before anything touches the disk, so content whose CRC
                    // does not match leaves any existing file unchanged.
                    if (crc32.CRC != the_crc)
                    {
                        throw new Exception("Cannot decode file \"" + the_file + "\" {CRC mismatch}");
                    }
                    string filename = BuildPath + the_file;
                    try
                    {
                        // Creates the parent folder. Because LastIndexOfAny accepts both slash
                        // kinds, names such as "sub/a.dll" work as well.
                        System.IO.Directory.CreateDirectory(filename.Substring(0, filename.LastIndexOfAny(new[] { '\\', '/' })));
                        if (File.Exists(filename))
                        {
                            if ((File.GetAttributes(filename) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            {
                                File.SetAttributes(filename, File.GetAttributes(filename) & ~FileAttributes.ReadOnly);
                            }
                        }
                        // FileMode.Create truncates an existing file. The read-only flag was
                        // already cleared above, since opening a read-only file for writing would
                        // fail.
                        FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
                        fs.Write(bytes, 0, length);
                        fs.Close();
                        // All three times are set to the date from the script, so a later scan
                        // reports the date the server knows for this file.
                        File.SetCreationTime(filename, the_date);
                        File.SetLastWriteTime(filename, the_date);
                        File.SetLastAccessTime(filename, the_date);
                        bank["Activity"] = bank.GetString("Activity") + "Update file \"" + the_file + "\" \r\n";
                    }
                    catch (Exception err)
                    {
                        bank["ErrorLog"] = bank.GetString("ErrorLog") + "Cannot update file " + the_file + " {" + err.Message + "}\r\n";
                    }
                    DoStatus(System.String.Empty);
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }
        }
        #endregion
        #endregion

        #region Folder Classes
        #region MyFolderMake
        /// <summary>
        /// FolderMake creates a folder relative to BuildPath, along with any missing parents.
        /// Directory.CreateDirectory does nothing if the folder already exists, and any error
        /// propagates out of the command.
        /// </summary>
        protected class MyFolderMake : ScriptCommand
        {
            public override string Keyword {
                get {
                    return "FolderMake";
                }
            }

            public string BuildPath;
            public CallbackStatus DoStatus;

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 1)
                {
                    string fn = GetString((TextParseWord)words[0], bank);
                    DoStatus("Make Folder " + fn);
                    Directory.CreateDirectory(BuildPath + fn);
                    DoStatus(System.String.Empty);
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }
        }
        #endregion

        #region MyTreeCopy
        protected class MyTreeCopy : ScriptCommand
        {
            public override string Keyword {
                get {
                    return "TreeCopy";
                }
            }

            public string BuildPath;
            public CallbackStatus DoStatus;

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 2)
                {
                    string from_folder = GetString((TextParseWord)words[0], bank);
                    string to_folder = GetString((TextParseWord)words[1], bank);
                    // GetFullPath resolves segments such as "..\" and the trailing separator is
                    // added, so the recursive copy can build file paths by simple concatenation.
                    string path_from = (Path.GetFullPath(BuildPath + from_folder) + Path.DirectorySeparatorChar);
                    string path_to = (Path.GetFullPath(BuildPath + to_folder) + Path.DirectorySeparatorChar);
                    CopyFolder(bank, path_from, path_to);
                    DoStatus(System.String.Empty);
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }

            /// <summary>
            /// The destination is created first, then each file is copied with overwrite, then each
            /// subfolder is copied recursively. Every folder, including each subfolder, adds its
            /// own Activity line. A file that fails is logged while the rest continue, but an error
            /// listing a folder propagates.
            /// </summary>
            private void CopyFolder(Packet bank, string path_from, string path_to)
            {
                bank["Activity"] = bank.GetString("Activity") + "Copy folder \"" + path_from + "\" to \"" + path_to + "\" \r\n";
                Directory.CreateDirectory(path_to);
                string[] files = Directory.GetFiles(path_from, "*.*");
                foreach (string file in files)
                {
                    string name = Path.GetFileName(file);
                    string sfn = path_from + name;
                    string dfn = path_to + name;
                    DoStatus("Copy " + name);
                    try
                    {
                        if (File.Exists(dfn)
                            && (File.GetAttributes(dfn) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        {
                            File.SetAttributes(dfn, File.GetAttributes(dfn) & ~FileAttributes.ReadOnly);
                        }
                        File.Copy(sfn, dfn, true);
                    }
                    catch (Exception err)
                    {
                        bank["ErrorLog"] = bank.GetString("ErrorLog") + "Cannot copy file \"" + name + "\" {" + err.Message + "}\r\n";
                    }
                }
                {
                    string[] dirs = Directory.GetDirectories(path_from, "*.*");
                    foreach (string dir in dirs)
                    {
                        string name = Path.GetFileName(dir);
                        string path1 = path_from + name + Path.DirectorySeparatorChar;
                        string path2 = path_to + name + Path.DirectorySeparatorChar;
                        CopyFolder(bank, path1, path2);
                    }
                }
            }
        }
        #endregion
        #endregion

        #region Data Classes
        #region MyDataExist
        /// <summary>
        /// DataExist works like FileExist, but the name is resolved against this build's local data
        /// folder from WorkPath.FolderBuild instead of BuildPath.
        /// </summary>
        protected class MyDataExist : ScriptCommand
        {
            public override string Keyword {
                get {
                    return "DataExist";
                }
            }

            public string TheGate;
            public string BuildName;

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 2)
                {
                    string path = WorkPath.FolderBuild(WorkPathType.Local, TheGate, BuildName);
                    string fn = path + GetString((TextParseWord)words[0], bank);
                    object result = false;
                    if (File.Exists(fn))
                    {
                        result = true;
                    }
                    SetVariable((TextParseWord)words[1], bank, result);
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }
        }
        #endregion

        #region MyDataDelete
        /// <summary>
        /// DataDelete uses the same pattern split and per-file logging as FileDelete, but resolves
        /// names against this build's local data folder.
        /// </summary>
        protected class MyDataDelete : ScriptCommand
        {
            public override string Keyword {
                get {
                    return "DataDelete";
                }
            }

            public string TheGate;
            public string BuildName;
            public CallbackStatus DoStatus;

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 1)
                {
                    string path = WorkPath.FolderBuild(WorkPathType.Local, TheGate, BuildName);
                    string temp = path + GetString((TextParseWord)words[0], bank);
                    int slash = temp.LastIndexOfAny(new[] { '\\', '/' });
                    string folder = temp.Substring(0, slash + 1);
                    string filter = temp.Substring(slash + 1);
                    string[] filenames = Directory.GetFiles(folder, filter);
                    foreach (string filename in filenames)
                    {
                        string name = Path.GetFileName(filename);
                        DoStatus("Delete " + name);
                        try
                        {
                            if ((File.GetAttributes(filename) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            {
                                File.SetAttributes(filename, File.GetAttributes(filename) & ~FileAttributes.ReadOnly);
                            }
                            File.Delete(filename);
                            bank["Activity"] = bank.GetString("Activity") + "Delete file \"" + name + "\" \r\n";
                        }
                        catch (Exception err)
                        {
                            bank["ErrorLog"] = bank.GetString("ErrorLog") + "Cannot delete file " + name + " {" + err.Message + "}\r\n";
                        }
                    }
                    DoStatus(System.String.Empty);
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }
        }
        #endregion

        #region MyDataRename
        /// <summary>
        /// DataRename leaves an existing destination in place, so File.Move then throws and the
        /// failure becomes an ErrorLog line. A missing source is skipped silently.
        /// </summary>
        protected class MyDataRename : ScriptCommand
        {
            public override string Keyword {
                get {
                    return "DataRename";
                }
            }

            public string TheGate;
            public string BuildName;

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 2)
                {
                    string path = WorkPath.FolderBuild(WorkPathType.Local, TheGate, BuildName);
                    string sfn = GetString((TextParseWord)words[0], bank);
                    string dfn = GetString((TextParseWord)words[1], bank);
                    string s = path + sfn;
                    string d = path + dfn;
                    if (File.Exists(s))
                    {
                        try
                        {
                            File.Move(s, d);
                            bank["Activity"] = bank.GetString("Activity") + "Rename file \"" + sfn + "\" to \"" + dfn + "\" \r\n";
                        }
                        catch (Exception err)
                        {
                            bank["ErrorLog"] = bank.GetString("ErrorLog") + "Cannot rename file \"" + sfn + "\" to \"" + dfn + "\" {" + err.Message + "}\r\n";
                        }
                    }
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }
        }
        #endregion

        #region MyDataExtract
        /// <summary>
        /// DataExtract takes an item name and a container file relative to BuildPath. It extracts
        /// the item through ResLoad into a temporary file, then moves it into this build's data
        /// folder under the item name and stamps it with ResLoad's date. A missing container or a
        /// failed extraction throws out of the command; a failed move is only logged.
        /// </summary>
        protected class MyDataExtract : ScriptCommand
        {
            public override string Keyword {
                get {
                    return "DataExtract";
                }
            }

            public string TheGate;
            public string BuildName;
            public string BuildPath;
            public CallbackStatus DoStatus;

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 2)
                {
                    string path = WorkPath.FolderBuild(WorkPathType.Local, TheGate, BuildName);
                    string the_file = GetString((TextParseWord)words[0], bank);
                    DoStatus("Extract " + the_file);
                    string build = BuildPath + GetString((TextParseWord)words[1], bank);
                    try
                    {
                        if (File.Exists(build))
                        {
                            ResLoad rl = new ResLoad();
                            // GetTempFileName creates an empty file. The extraction writes into
                            // it, and the temporary file is deleted on both failure paths below.
                            string temp = Path.GetTempFileName();
                            try
                            {
                                // ResLoad receives the container path and the item name joined by
                                // "|" as one argument.
                                rl.Extract(build + "|" + the_file, temp);
                            }
                            catch
                            {
                                File.Delete(temp);
                                throw;
                            }
                            string sfn = temp;
                            string dfn = path + the_file;
                            try
                            {
                                if (File.Exists(dfn))
                                {
                                    if ((File.GetAttributes(dfn) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                    {
                                        File.SetAttributes(dfn, File.GetAttributes(dfn) & ~FileAttributes.ReadOnly);
                                    }
                                    File.Delete(dfn);
                                }
                                File.Move(sfn, dfn);
                                File.SetCreationTime(dfn, rl.Date);
                                File.SetLastWriteTime(dfn, rl.Date);
                                File.SetLastAccessTime(dfn, rl.Date);
                                bank["Activity"] = bank.GetString("Activity") + "Extract data \"" + the_file + "\" \r\n";
                            }
                            catch (Exception err)
                            {
                                bank["ErrorLog"] = bank.GetString("ErrorLog") + "Cannot extract data \"" + the_file + "\" {" + err.Message + "}\r\n";
                                File.Delete(temp);
                            }
                        }
                        else throw new Exception("File \"" + build + "\" not found");
                    }
                    catch (Exception err)
                    {
                        // Every error from this block, including the "not found" thrown for a
                        // missing container, is rethrown with the item and container named, which
                        // stops the script.
                        throw new Exception("Cannot extract data \"" + the_file + "\" from resource \"" + build + "\" {" + err.Message + "}");
                    }
                    DoStatus(System.String.Empty);
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }
        }
        #endregion

        #region MyRollData
        /// <summary>
        /// RollData takes a target gate, a target build and an overwrite flag. It moves this
        /// build's local data folder into the target build's folder and then deletes the source
        /// tree. Nothing happens if the source folder does not exist.
        /// </summary>
        protected class MyRollData : ScriptCommand
        {
            public override string Keyword {
                get {
                    return "RollData";
                }
            }

            public string TheGate;
            public string BuildName;

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 3)
                {
                    string p_gate = GetString((TextParseWord)words[0], bank);
                    string p_name = GetString((TextParseWord)words[1], bank);
                    bool over = GetBoolean((TextParseWord)words[2], bank);
                    string p_from = WorkPath.FolderBuild(WorkPathType.Local, TheGate, BuildName);
                    if (Directory.Exists(p_from))
                    {
                        string p_to = WorkPath.FolderBuild(WorkPathType.Local, p_gate, p_name);
                        MoveData(p_from, p_to, over);
                    }
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }

            /// <summary>
            /// When a file exists on both sides, over=true replaces the target with the source, and
            /// over=false keeps the target and deletes the source copy. Source files lose their
            /// read-only flag first so they can be moved or deleted.
            /// </summary>
            private void MoveData(string p_from, string p_to, bool over)
            {
                Directory.CreateDirectory(p_to);
                string[] files = Directory.GetFiles(p_from, "*.*");
                foreach (string f_file in files)
                {
                    string file = f_file.Substring(f_file.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    if ((File.GetAttributes(f_file) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        File.SetAttributes(f_file, File.GetAttributes(f_file) & ~FileAttributes.ReadOnly);
                    }
                    string t_file = p_to + file;
                    if (File.Exists(t_file))
                    {
                        if (over)
                        {
                            if ((File.GetAttributes(t_file) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            {
                                File.SetAttributes(t_file, File.GetAttributes(t_file) & ~FileAttributes.ReadOnly);
                            }
                            File.Delete(t_file);
                            File.Move(f_file, t_file);
                        }
                        else
                        {
                            File.Delete(f_file);
                        }
                    }
                    else
                    {
                        File.Move(f_file, t_file);
                    }
                }
                {
                    string[] dirs = Directory.GetDirectories(p_from, "*.*");
                    foreach (string f_dir in dirs)
                    {
                        string dir = f_dir.Substring(f_dir.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                        MoveData(p_from + dir + Path.DirectorySeparatorChar, p_to + dir + Path.DirectorySeparatorChar, over);
                    }
                    // Deletes the source folder recursively only after its files and subfolders
                    // have been moved. Any exception before this point leaves the remaining source
                    // files where they are.
                    Directory.Delete(p_from, true);
                }
            }
        }
        #endregion

        #region MyRollRegistry
        /// <summary>
        /// RollRegistry is the registry counterpart of RollData. It opens this build's user key for
        /// writing, and if that succeeds, opens or creates the target build's key. It then moves
        /// all values, subkey by subkey, honouring the overwrite flag.
        /// </summary>
        protected class MyRollRegistry : ScriptCommand
        {
            public override string Keyword {
                get {
                    return "RollRegistry";
                }
            }

            public string TheGate;
            public string BuildName;

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 3)
                {
                    string p_gate = GetString((TextParseWord)words[0], bank);
                    string p_name = GetString((TextParseWord)words[1], bank);
                    bool over = GetBoolean((TextParseWord)words[2], bank);
                    WorkRegKey k_from = new WorkRegKey(WorkRegType.User, WorkRegMode.Write);
                    if (WorkReg.KeyBuild(k_from, TheGate, BuildName))
                    {
                        WorkRegKey k_to = new WorkRegKey(WorkRegType.User, WorkRegMode.WriteCreate);
                        if (WorkReg.KeyBuild(k_to, p_gate, p_name))
                        {
                            MoveValue(k_from, k_to, over);
                            k_to.Close();
                        }
                        k_from.Close(true);
                    }
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }

            /// <summary>
            /// Copies the values of the current level with the overwrite flag and clears them in
            /// the source. It then descends into each subkey only when both sides can step into it,
            /// and steps back out of both afterwards, so the two keys stay at the same depth.
            /// </summary>
            private void MoveValue(WorkRegKey k_from, WorkRegKey k_to, bool over)
            {
                RegKeyUtil.ValueCopy(k_from.Key, k_to.Key, over);
                RegKeyUtil.ValueClear(k_from.Key);
                string[] keys = k_from.Key.GetSubKeyNames();
                foreach (string key in keys)
                {
                    if (k_from.StepIn(key))
                    {
                        if (k_to.StepIn(key))
                        {
                            MoveValue(k_from, k_to, over);
                            k_to.StepOut();
                        }
                        k_from.StepOut(true);
                    }
                }
            }
        }
        #endregion
        #endregion

        #region Init Classes
        #region InitTokenGet
        /// <summary>
        /// InitTokenGet takes a file in the data folder, a token name and a variable. The variable
        /// receives null when the file or the token is missing; otherwise it receives the stored
        /// string converted by AutoType.Data.
        /// </summary>
        protected class InitTokenGet : ScriptCommand
        {
            public override string Keyword {
                get {
                    return "InitTokenGet";
                }
            }

            public string TheGate;
            public string BuildName;

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 3)
                {
                    string path = WorkPath.FolderBuild(WorkPathType.Local, TheGate, BuildName);
                    string fn = path + GetString((TextParseWord)words[0], bank);
                    string group = GetString((TextParseWord)words[1], bank);
                    object result = null;
                    if (File.Exists(fn))
                    {
                        InitFile f = new InitFile();
                        f.FileLoad(fn);
                        if (f.Exists(group))
                        {
                            result = AutoType.Data(f.GetString(group));
                        }
                    }
                    SetVariable((TextParseWord)words[2], bank, result);
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }
        }
        #endregion

        #region InitTokenSet
        /// <summary>
        /// InitTokenSet loads an existing file first so that its other tokens are kept, and starts
        /// an empty InitFile when there is none. It writes one token as text produced by
        /// MyConvert.ToString and saves the file.
        /// </summary>
        protected class InitTokenSet : ScriptCommand
        {
            public override string Keyword {
                get {
                    return "InitTokenSet";
                }
            }

            public string TheGate;
            public string BuildName;

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 3)
                {
                    string path = WorkPath.FolderBuild(WorkPathType.Local, TheGate, BuildName);
                    string fn = path + GetString((TextParseWord)words[0], bank);
                    string group = GetString((TextParseWord)words[1], bank);
                    object o = GetObject((TextParseWord)words[2], bank);
                    InitFile f = new InitFile();
                    if (File.Exists(fn))
                    {
                        f.FileLoad(fn);
                    }
                    f.TokenSet(group, MyConvert.ToString(o));
                    f.FileSave(fn);
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }
        }
        #endregion
        #endregion

        #region Reg Classes
        #region RegistryGet
        protected class RegistryGet : ScriptCommand
        {
            public override string Keyword {
                get {
                    return "RegistryGet";
                }
            }

            public string TheGate;
            public string BuildName;

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 3)
                {
                    string p_key = GetString((TextParseWord)words[0], bank);
                    string p_name = GetString((TextParseWord)words[1], bank);
                    // If the key cannot be opened, the variable receives an empty string rather
                    // than a value read from the registry.
                    object result = System.String.Empty;
                    WorkRegKey mrk = new WorkRegKey(WorkRegType.User, WorkRegMode.ReadOnly);
                    // The optional subkey is appended below this build's key. "Options" gives the
                    // build path plus "\Options", and an empty string addresses the build key
                    // itself.
                    string path = WorkReg.PathToBuild(TheGate, BuildName);
                    if (p_key.Length > 0) path += "\\" + p_key;
                    if (WorkReg.KeyPath(mrk, path))
                    {
                        result = mrk.Key.GetValue(p_name);
                        mrk.Close();
                    }
                    SetVariable((TextParseWord)words[2], bank, result);
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }
        }
        #endregion

        #region RegistrySet
        protected class RegistrySet : ScriptCommand
        {
            public override string Keyword {
                get {
                    return "RegistrySet";
                }
            }

            public string TheGate;
            public string BuildName;

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 3)
                {
                    string p_key = GetString((TextParseWord)words[0], bank);
                    string p_name = GetString((TextParseWord)words[1], bank);
                    object p_data = GetObject((TextParseWord)words[2], bank);
                    // WriteCreate mode lets KeyPath open the key for writing and create it when
                    // needed, so a value can be set below a key that does not exist yet.
                    WorkRegKey mrk = new WorkRegKey(WorkRegType.User, WorkRegMode.WriteCreate);
                    string path = WorkReg.PathToBuild(TheGate, BuildName);
                    if (p_key.Length > 0) path += "\\" + p_key;
                    if (WorkReg.KeyPath(mrk, path))
                    {
                        mrk.Key.SetValue(p_name, p_data);
                        mrk.Close();
                    }
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }
        }
        #endregion
        #endregion

        #region Desk Classes
        #region MyDeskExist
        /// <summary>
        /// DesktopExist takes a file name, a variable and an optional scope. "ALL" checks the
        /// common desktop, while "USER" or no third word checks the user's desktop. Any error
        /// during the check is swallowed and leaves the result false.
        /// </summary>
        protected class MyDeskExist : ScriptCommand
        {
            public override string Keyword {
                get {
                    return "DesktopExist";
                }
            }

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 2
                    || words.Count == 3)
                {
                    WorkPathType path_t = WorkPathType.Local;
                    if (words.Count == 3)
                    {
                        string type = GetString((TextParseWord)words[2], bank);
                        // The scope is trimmed and upper-cased, so " all " matches "ALL". Any
                        // other text throws "Invalid path type" and stops the script.
                        switch (type.Trim().ToUpper())
                        {
                            case "USER":
                                break;
                            case "ALL":
                                path_t = WorkPathType.Common;
                                break;
                            default:
                                throw new Exception("Invalid path type \"" + type + "\"");
                        }
                    }
                    string fn = GetString((TextParseWord)words[0], bank);
                    string desktop = WorkPath.Desktop(path_t) + fn;
                    object result = false;
                    try
                    {
                        if (File.Exists(desktop))
                        {
                            result = true;
                        }
                    }
                    catch
                    {
                    }
                    SetVariable((TextParseWord)words[1], bank, result);
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }
        }
        #endregion

        #region MyDeskDelete
        /// <summary>
        /// DesktopDelete removes a desktop file in the chosen scope after clearing its read-only
        /// flag. A missing file and any error are both ignored.
        /// </summary>
        protected class MyDeskDelete : ScriptCommand
        {
            public override string Keyword {
                get {
                    return "DesktopDelete";
                }
            }

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 1
                    || words.Count == 2)
                {
                    WorkPathType path_t = WorkPathType.Local;
                    if (words.Count == 2)
                    {
                        string type = GetString((TextParseWord)words[1], bank);
                        switch (type.Trim().ToUpper())
                        {
                            case "USER":
                                break;
                            case "ALL":
                                path_t = WorkPathType.Common;
                                break;
                            default:
                                throw new Exception("Invalid path type \"" + type + "\"");
                        }
                    }
                    string fn = GetString((TextParseWord)words[0], bank);
                    string desktop = WorkPath.Desktop(path_t) + fn;
                    try
                    {
                        if (File.Exists(desktop))
                        {
                            if ((File.GetAttributes(desktop) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            {
                                File.SetAttributes(desktop, File.GetAttributes(desktop) & ~FileAttributes.ReadOnly);
                            }
                            File.Delete(desktop);
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }
        }
        #endregion

        #region MyDeskUpdate
        /// <summary>
        /// DesktopUpdate copies a file from BuildPath onto the chosen desktop under the same name,
        /// with overwrite. A missing source throws, but copy errors are swallowed.
        /// </summary>
        protected class MyDeskUpdate : ScriptCommand
        {
            public string BuildPath;

            public override string Keyword {
                get {
                    return "DesktopUpdate";
                }
            }

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 1
                    || words.Count == 2)
                {
                    WorkPathType path_t = WorkPathType.Local;
                    if (words.Count == 2)
                    {
                        string type = GetString((TextParseWord)words[1], bank);
                        switch (type.Trim().ToUpper())
                        {
                            case "USER":
                                break;
                            case "ALL":
                                path_t = WorkPathType.Common;
                                break;
                            default:
                                throw new Exception("Invalid path type \"" + type + "\"");
                        }
                    }
                    string my_file = GetString((TextParseWord)words[0], bank);
                    string my_path = BuildPath + my_file;
                    if (File.Exists(my_path))
                    {
                        string desktop = WorkPath.Desktop(path_t) + my_file;
                        try
                        {
                            if (File.Exists(desktop)
                                && (File.GetAttributes(desktop) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            {
                                File.SetAttributes(desktop, File.GetAttributes(desktop) & ~FileAttributes.ReadOnly);
                            }
                            File.Copy(my_path, desktop, true);
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        throw new Exception("File \"" + my_file + "\" not found");
                    }
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }
        }
        #endregion
        #endregion

        #region External Classes
        #region MyExternal
        /// <summary>
        /// External takes one string word, "name|parm" or just "name". It hands the serialized bank
        /// to ExternalLoad.Invoke in LibExternal.DLL from BuildPath, along with BuildPath, the name
        /// and the parameter, and loads the returned markup back into the bank.
        /// </summary>
        protected class MyExternal : ScriptCommand
        {
            public string BuildPath;

            public override string Keyword {
                get {
                    return "External";
                }
            }

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 1)
                {
                    object obj = GetObject((TextParseWord)words[0], bank);
                    if (obj is string)
                    {
                        string cmd = (string)obj;
                        string name = System.String.Empty;
                        string parm = System.String.Empty;
                        // The parts are trimmed only when a separator is present. "Setup | x=1"
                        // gives the name "Setup" and the parameter "x=1"; with no "|", the whole
                        // string, untrimmed, becomes the name.
                        int p = cmd.IndexOf('|');
                        if (p == -1)
                        {
                            name = cmd;
                        }
                        else
                        {
                            name = cmd.Substring(0, p).Trim();
                            parm = cmd.Substring(p + 1).Trim();
                        }
                        string pack = bank.MarkupOut(false);
                        string file = BuildPath + "LibExternal.DLL";
                        if (File.Exists(file))
                        {
                            string type_name = "Library.ExternalLoad";
                            Type t = Assembly.LoadFrom(file).GetType(type_name);
                            object obj_in = Activator.CreateInstance(t);
                            // The lookup needs the exact signature (string, string, ref string,
                            // string). If the library does not match it, m is null and the Invoke
                            // below throws inside the try.
                            MethodInfo m = t.GetMethod("Invoke", new Type[] { typeof(string), typeof(string), typeof(String).MakeByRefType(), typeof(string) });
                            object[] args = new object[] { BuildPath, name, pack, parm };
                            try
                            {
                                m.Invoke(obj_in, args);
                                // MethodInfo.Invoke writes ref results back into the args array,
                                // which is why the updated packet text is read from args[2].
                                pack = (string)args[2];
                                bank.Reset();
                                // The returned text is wrapped in a Packet root element because
                                // MarkupIn is given "Packet" as the root name.
                                bank.MarkupIn("<Packet>" + pack + "</Packet>", "Packet");
                            }
                            catch (Exception err)
                            {
                                // Invoke reports the library's exceptions wrapped as
                                // TargetInvocationException. GetBaseException unwraps them, so the
                                // script error shows the innermost message.
                                throw new Exception(err.GetBaseException().Message);
                            }
                        }
                        else
                        {
                            throw new Exception("File \"" + file + "\" not found");
                        }
                    }
                    else
                    {
                        throw new Exception("External module - string expected");
                    }
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }
        }
        #endregion
        #endregion

        #region CoLo Classes
        #region MyCoLoUpdate
        /// <summary>
        /// CoLoUpdate takes a gate, a key and a package reference. It fetches that package's script
        /// with this build's file list and runs it over the same BuildPath in a fresh Packet. The
        /// nested Activity and ErrorLog are then appended to the caller's bank. Any failure,
        /// including Abort in the retry dialog, becomes one ErrorLog line, so the outer script
        /// continues.
        /// </summary>
        protected class MyCoLoUpdate : ScriptCommand
        {
            public string TheGate;
            public string TheKey;
            public string DefGroup;
            public string BuildPath;
            public string BuildData;
            public CallbackStatus DoStatus;
            public CallbackService DoService;
            public CallbackEngine GetEngine;
            public CallbackData GetData;

            public override string Keyword {
                get {
                    return "CoLoUpdate";
                }
            }

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 3)
                {
                    string p_gate = GetString((TextParseWord)words[0], bank);
                    string p_key = GetString((TextParseWord)words[1], bank);
                    string p_group = System.String.Empty;
                    string p_package = System.String.Empty;
                    string temp = GetString((TextParseWord)words[2], bank);
                    // Only the first backslash splits the reference. "Tools\Viewer" gives the
                    // group "Tools" and the package "Viewer", "A\B\C" gives "A" and "B\C", and
                    // "Viewer" alone uses DefGroup.
                    int slash = temp.IndexOf("\\");
                    if (slash == -1)
                    {
                        p_group = DefGroup;
                        p_package = temp;
                    }
                    else
                    {
                        p_group = temp.Substring(0, slash);
                        p_package = temp.Substring(slash + 1);
                    }
                    try
                    {
                        string parameters = "<Group Data=\"" + p_group + "\" /><Package Data=\"" + p_package + "\" />" + BuildData;
                        DoStatus("Request script \"" + p_package + "\"");
                        XmlDocument doc = DoService(p_gate, p_key, "Update", "GetScript", parameters);
                        string script = System.String.Empty;
                        XmlNodeList eles = doc["Data"]["Script"].ChildNodes;
                        for (int i = 0, eleslen = eles.Count; i < eleslen; i++)
                        {
                            if (eles[i].NodeType == XmlNodeType.Text)
                            {
                                script = eles[i].Value;
                                break;
                            }
                        }
                        Packet pack = new Packet();
                        pack["Activity"] = System.String.Empty;
                        pack["ErrorLog"] = System.String.Empty;
                        // The Sub* wrappers forward to the delegates this command received. Nested
                        // engines therefore still reach the form's DoStatus, DoService, GetEngine
                        // and GetData, however deep they are nested.
                        ScriptEngine engine = GetEngine(
                            p_gate,
                            p_key,
                            p_group,
                            p_package,
                            BuildPath,
                            BuildData,
                            new CallbackStatus(SubDoStatus),
                            new CallbackService(SubDoService),
                            new CallbackEngine(SubGetEngine),
                            new CallbackData(SubGetData));
                        // The nested script's return value is discarded, so a nested package
                        // cannot choose the program the tick launches.
                        engine.Process(script, pack);
                        bank["Activity"] = bank.GetString("Activity") + pack.GetString("Activity");
                        bank["ErrorLog"] = bank.GetString("ErrorLog") + pack.GetString("ErrorLog");
                    }
                    catch (Exception err)
                    {
                        bank["ErrorLog"] = bank.GetString("ErrorLog") + "Cannot update package \"" + p_package + "\" {" + err.Message + "}\r\n";
                    }
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }

            /// <summary>
            /// Forwards to the stored delegate, so a bound method of this instance can be handed to
            /// the nested engine.
            /// </summary>
            private void SubDoStatus(string text)
            {
                DoStatus(text);
            }

            private XmlDocument SubDoService(
                string the_gate,
                string the_key,
                string the_service,
                string the_command,
                string parameters)
            {
                return DoService(the_gate, the_key, the_service, the_command, parameters);
            }

            private ScriptEngine SubGetEngine(
                string the_gate,
                string the_key,
                string group_name,
                string build_name,
                string build_path,
                string build_data,
                CallbackStatus do_status,
                CallbackService do_service,
                CallbackEngine get_engine,
                CallbackData get_data)
            {
                return GetEngine(
                    the_gate,
                    the_key,
                    group_name,
                    build_name,
                    build_path,
                    build_data,
                    do_status,
                    do_service,
                    get_engine,
                    get_data);
            }

            private string SubGetData(
                string the_path,
                CallbackStatus do_status)
            {
                return GetData(the_path, do_status);
            }
        }
        #endregion

        #region MyChildUpdate
        /// <summary>
        /// ChildUpdate takes a subfolder, a gate, a key and a package reference. It scans that
        /// subfolder under BuildPath for its own file list and requests the package script with
        /// that list. It then runs the script with the subfolder as the nested build path, merging
        /// the logs in the same way as CoLoUpdate.
        /// </summary>
        protected class MyChildUpdate : ScriptCommand
        {
            public string TheGate;
            public string TheKey;
            public string DefGroup;
            public string BuildPath;
            public CallbackStatus DoStatus;
            public CallbackService DoService;
            public CallbackEngine GetEngine;
            public CallbackData GetData;

            public override string Keyword {
                get {
                    return "ChildUpdate";
                }
            }

            public override object Process(Packet bank, ArrayList words)
            {
                if (words.Count == 4)
                {
                    string my_folder = GetString((TextParseWord)words[0], bank);
                    string p_gate = GetString((TextParseWord)words[1], bank);
                    string p_key = GetString((TextParseWord)words[2], bank);
                    string p_group = System.String.Empty;
                    string p_package = System.String.Empty;
                    string temp = GetString((TextParseWord)words[3], bank);
                    int slash = temp.IndexOf("\\");
                    if (slash == -1)
                    {
                        p_group = DefGroup;
                        p_package = temp;
                    }
                    else
                    {
                        p_group = temp.Substring(0, slash);
                        p_package = temp.Substring(slash + 1);
                    }
                    try
                    {
                        // With BuildPath "C:\B\" and the folder "Plug", child_path is
                        // "C:\B\Plug\". The line below strips the last backslash and creates
                        // "C:\B\Plug", so the scan does not throw for a new child.
                        string child_path = BuildPath + my_folder + "\\";
                        Directory.CreateDirectory(child_path.Substring(0, child_path.LastIndexOf("\\")));
                        // The scan goes through the delegate and ends up in the form's GetData, so
                        // the file names reported are relative to child_path.
                        string req_data = GetData(child_path, new CallbackStatus(SubDoStatus));
                        string parameters = "<Group Data=\"" + p_group + "\" /><Package Data=\"" + p_package + "\" />" + req_data;
                        DoStatus("Request script \"" + p_package + "\"");
                        XmlDocument doc = DoService(p_gate, p_key, "Update", "GetScript", parameters);
                        string script = System.String.Empty;
                        XmlNodeList eles = doc["Data"]["Script"].ChildNodes;
                        for (int i = 0, eleslen = eles.Count; i < eleslen; i++)
                        {
                            if (eles[i].NodeType == XmlNodeType.Text)
                            {
                                script = eles[i].Value;
                                break;
                            }
                        }
                        Packet pack = new Packet();
                        pack["Activity"] = System.String.Empty;
                        pack["ErrorLog"] = System.String.Empty;
                        // The nested engine is rooted at child_path and gets that folder's file
                        // list as build data. Nested file commands and CoLo updates therefore work
                        // inside the child folder.
                        ScriptEngine engine = GetEngine(
                            p_gate,
                            p_key,
                            p_group,
                            p_package,
                            child_path,
                            req_data,
                            new CallbackStatus(SubDoStatus),
                            new CallbackService(SubDoService),
                            new CallbackEngine(SubGetEngine),
                            new CallbackData(SubGetData));
                        engine.Process(script, pack);
                        bank["Activity"] = bank.GetString("Activity") + pack.GetString("Activity");
                        bank["ErrorLog"] = bank.GetString("ErrorLog") + pack.GetString("ErrorLog");
                    }
                    catch (Exception err)
                    {
                        bank["ErrorLog"] = bank.GetString("ErrorLog") + "Cannot update package \"" + p_package + "\" {" + err.Message + "}\r\n";
                    }
                }
                else
                {
                    throw new Exception("Wrong number of parameters");
                }
                return null;
            }

            private void SubDoStatus(string text)
            {
                DoStatus(text);
            }

            private XmlDocument SubDoService(
                string the_gate,
                string the_key,
                string the_service,
                string the_command,
                string parameters)
            {
                return DoService(the_gate, the_key, the_service, the_command, parameters);
            }

            private ScriptEngine SubGetEngine(
                string the_gate,
                string the_key,
                string group_name,
                string build_name,
                string build_path,
                string build_data,
                CallbackStatus do_status,
                CallbackService do_service,
                CallbackEngine get_engine,
                CallbackData get_data)
            {
                return GetEngine(
                    the_gate,
                    the_key,
                    group_name,
                    build_name,
                    build_path,
                    build_data,
                    do_status,
                    do_service,
                    get_engine,
                    get_data);
            }

            private string SubGetData(
                string the_path,
                CallbackStatus do_status)
            {
                return GetData(the_path, do_status);
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
