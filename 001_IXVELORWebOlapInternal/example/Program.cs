// Does InstallUtil's part for InstallAction and no more: makes its Context from this command line
// (name=value parameters such as language=ja), then calls Install and Commit, or Uninstall when given u.
using System.Collections;
using System.Configuration.Install;
using IXVELOR.Web.Olap.Internal;

public static class Program
{
    public static void Main(string[] args)
    {
        InstallAction action = new InstallAction();
        action.Context = new InstallContext(null, args);
        if (action.Context.Parameters.ContainsKey("u"))
        {
            action.Uninstall(null);
        }
        else
        {
            Hashtable state = new Hashtable();
            action.Install(state);
            action.Commit(state);
        }
    }
}
