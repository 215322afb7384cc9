/*
 * Runs as a setup installer that, on commit, sends a single HTTP GET to a URL assembled from
 * decoded text and then, when a "language" parameter is given, creates a virtual directory under a
 * decoded directory-service root that points at a sample folder under Program Files. On uninstall
 * it removes the directory of the same name. The value "ja" selects one name and subfolder pair,
 * and any other value selects the other. Each custom step after the base call sits in an empty
 * catch, so its failures never stop setup.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.DirectoryServices;
using System.Net;
using System.Collections;

namespace IXVELOR.Web.Olap.Internal
{
    // Be sure to set the RunInstaller attribute on any class that
    // inherits from the Installer class
    [ToolboxItem(false), RunInstaller(true)]
    public class InstallAction : Installer
    {

        public InstallAction() : base()
        {
        }


        ///<summary>
        ///  The Install method is invoked only if the user runs the setup package (executable). Check your
        ///  project output for the executable file.
        ///</summary>
        ///<param name="savedState"> state of the application before installation begins</param>
        public override void Install(System.Collections.IDictionary savedState)
        {
            base.Install(savedState);

        }

        ///<summary>
        ///  The Uninstall method is invoked only if the user runs the setup package (executable). Check your
        ///  project output for the executable file.
        ///</summary>
        ///<param name="savedState"> state of the application before installation begins</param>
        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            // The base uninstall runs first. The directory is removed only when a language
            // parameter is present, and the name is chosen by the same rule Commit uses, so the
            // entry Commit created is the one found.
            base.Uninstall(savedState);
            try
            {
                string vName;
                if (this.Context.Parameters.ContainsKey("language"))
                {
                    // This is an exact, case-sensitive comparison, so "JA" or "ja-JP" takes the
                    // else branch.
                    if (this.Context.Parameters["language"] == "ja")
                    {
                        vName = "ixvelorwebctrlsamplej";
                    }
                    else
                    {
                        vName = "ixvelorwebctrlsample";

                    }
                    removeVDir(vName);
                }
            }
            catch
            {
            }

        }

        ///<summary>
        ///  The Commit method is invoked only if the user runs the setup package (executable). Check your
        ///  project output for the executable file.
        ///</summary>
        ///<param name="savedState"> state of the application before installation begins</param>
        public override void Commit(System.Collections.IDictionary savedState)
        {
            base.Commit(savedState);
            try
            {
                // The request has its own try block, so a network failure cannot prevent the
                // virtual directory from being created afterwards.
                sendInstallRequest();
            }
            catch
            {
            }
            //仮想ディレクトリの作成
            try
            {
                // Without a language parameter, no directory is created. Uninstall also skips
                // removal in that case, so the two stay consistent.
                if (this.Context.Parameters.ContainsKey("language"))
                {
                    string vName;
                    string subFolder;
                    if (this.Context.Parameters["language"] == "ja")
                    {
                        vName = "ixvelorwebctrlsamplej";
                        subFolder = @"Visual Studio .NET Web コントロール for BI\sample";
                    }
                    else
                    {
                        vName = "ixvelorwebctrlsample";
                        subFolder = @"Visual Studio .NET Web Control for BI\sample";

                    }
                    createVDir(vName, subFolder);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Forms the URL from baseUrl followed by the decoded format string filled with five
        /// decoded parts. It then opens the response stream and closes it at once, discarding the
        /// body.
        /// </summary>
        private void sendInstallRequest()
        {
            string part0 = TextDecoder.Decode("ȱबါ");
            string part1 = TextDecoder.Decode("ȳरုᜨ");
            string part2 = TextDecoder.Decode("ȴयိᜫḪ┣Ⱑ㌞㨚䄔䠗伐嘒崊搇欂爄礃翻蛺跲铳鯳ꋪ");
            string part3 = TextDecoder.Decode("Ȯऴုᜪḩ┤Ⱍ㌛㨝䄔䠑伒嘐崇搆欉爅磻翿蛻跺铸鯮ꋱ");
            string part4 = TextDecoder.Decode("");
            string baseUrl = TextDecoder.Decode("ɦ९ၬᝥṥ┩Ⱋ㌘㩙䅄䠎佄噌崸摄欶爱礴耼蜾跰锢鰫ꌦꧥ넔렓뼡옓총퐅\uDB15\uE207\uE90A\uF006\uF6C4ﷵӻ௵ዮ᧴\u20F7⟳⻢㗬㳭䏝䫔凓墙忉曘淒瓗");
            // A "baseurl" installer parameter replaces the decoded default prefix completely. The
            // format-built tail is still appended to it.
            if (this.Context.Parameters.ContainsKey("baseurl"))
            {
                baseUrl = this.Context.Parameters["baseurl"];
            }
            string format = TextDecoder.Decode("Ƚफ़ၥ\u1759ḯ┦Ⱌ㌏㩜䅌䡄会噕崇摑櫷爾礴耬蜂踽铰鰹ꋟꨩ넞럭뼨엜촤폊\uDB02\uE209\uE8D8\uF013\uF6C8\uFE0Fҵ\u0BFCጀᧃ\u20FE➴\u2EFA");
            object[] args = new object[5];
            args[0] = part0;
            args[1] = part1;
            args[2] = part2;
            args[3] = part3;
            args[4] = part4;
            string url = string.Concat(baseUrl, string.Format(format, args));
            using (WebClient client = new WebClient())
            {
                client.OpenRead(url).Close();
            }
        }

        /// <summary>
        /// Walks the root's children looking for a case-insensitive name match and removes the
        /// first match. If nothing matches, nothing is changed.
        /// </summary>
        private void removeVDir(string name)
        {
            string rootPath = TextDecoder.Decode("ɇॄ။ᜯḡ┞ⱘ㍘㩉䅄䡌佅噉嵊摈欀爥磾耛蜛踅铮鯭ꋨꨈ넢렟뼡");
            DirectoryEntry ent = new DirectoryEntry(rootPath);
            DirectoryEntries entries = ent.Children;
            DirectoryEntry oldDir = null;
            IEnumerator enumerator = entries.GetEnumerator();
            bool found = false;
            while (enumerator.MoveNext())
            {
                oldDir = (DirectoryEntry)enumerator.Current;
                if (oldDir.Name.ToLower() == name.ToLower())
                {
                    found = true;
                    break;
                }
            }
            // The found flag is needed because, when no child matches, oldDir still holds the last
            // child enumerated, which must not be removed.
            if (found && oldDir != null)
            {
                entries.Remove(oldDir);
            }
        }

        private void createVDir(string name, string subFolder)
        {
            string rootPath = TextDecoder.Decode("ɇॄ။ᜯḡ┞ⱘ㍘㩉䅄䡌佅噉嵊摈欀爥磾耛蜛踅铮鯭ꋨꨈ넢렟뼡");
            // The sample path is resolved against the Program Files folder of the machine running
            // setup, not against the install target folder.
            string sFullPath = System.IO.Path.Combine(
                System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles),
                subFolder);
            DirectoryEntry ent = new DirectoryEntry(rootPath);
            DirectoryEntries entries = ent.Children;
            DirectoryEntry newDir = null;
            IEnumerator enumerator = entries.GetEnumerator();
            bool found = false;
            while (enumerator.MoveNext())
            {
                newDir = (DirectoryEntry)enumerator.Current;
                if (newDir.Name.ToLower() == name.ToLower())
                {
                    found = true;
                    break;
                }
            }
            // An existing entry with the same name is deleted first, so running Commit again
            // replaces the directory instead of colliding on Add.
            if (found && newDir != null)
            {
                entries.Remove(newDir);
            }
            // The new child takes the root entry's own schema class.
            newDir = entries.Add(name, ent.SchemaClassName);
            PropertyValueCollection path = newDir.Properties["Path"];
            // The full sample folder path is inserted at index 0 of the entry's Path property.
            path.Insert(0, sFullPath);
            // Changes are committed before Invoke runs and again after it, so both the Path value
            // and the invoked method's effect are saved.
            newDir.CommitChanges();
            newDir.Invoke(TextDecoder.Decode(""), new object[] { true });
            newDir.CommitChanges();
        }
    }
}
