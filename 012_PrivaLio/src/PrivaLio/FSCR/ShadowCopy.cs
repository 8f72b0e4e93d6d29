/*
 * Creates VSS shadow copies over WMI on a possibly remote server, one per volume, where each
 * volume carries the file shares that need it. CreateSnapshot first calls IsSupport2003, which
 * requires the server to report OS version 5.2 or later. It then calls CheckService to start the
 * needed services, and only if both pass does it request a shadow copy for each volume. Every
 * failure is appended to the public Warning string, which is never cleared. ShadowVolumes builds
 * the volume list and merges share paths by string prefix.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;

namespace PrivaLio.FSCR
{
    public class ShadowCopy
    {
        /// <summary>
        /// When true, CheckService skips ShadowCopyAgentSVC and starts only VSS and swprv.
        /// </summary>
        public bool bAgent;
        public string server = string.Empty;
        /// <summary>
        /// Collects user-facing text from every failed step; messages are concatenated with no
        /// separator.
        /// </summary>
        public string Warning = string.Empty;

        public ShadowCopy(bool bAgent, string server)
        {
            this.bAgent = bAgent;
            this.server = server;
        }

        /// <summary>
        /// Create Shadow Copy
        /// </summary>
        /// <param name="volumes">List of volumes where we will create ShadowCopy</param>
        public void CreateSnapshot(List<ShadowVolumes> volumes)
        {
            if (this.IsSupport2003())
            {
                if (this.CheckService())
                {
                    // A failure on one volume is recorded and the loop moves on, so one bad volume
                    // does not stop the rest.
                    for (int i = 0; i < volumes.Count; i++)
                    {
                        try
                        {
                            VssWMI.createShadow(this.server, volumes[i].volume);
                        }
                        catch (System.Exception exm)
                        {
                            this.AddWarning(string.Format(UiResources.GetText89(), volumes[i].volume, this.server, exm.Message,volumes[i].ListOfFileShares()),exm.Message,exm.StackTrace);
                        }
                    }
                }
            }
        }

        bool CheckService()
        {
            bool res = true;
            // Services start in order; the first one that throws skips the rest and fails the
            // whole check.
            try
            {
                this.StartService("VSS");       //Service Name
                this.StartService("swprv");     //Service Name
                if (!bAgent)
                    this.StartService("ShadowCopyAgentSVC");  //Service Name
            }
            catch (System.Exception exc)
            {
                this.AddWarning(string.Format(UiResources.GetText88(), this.server),exc.Message,exc.StackTrace);
                res = false;
            }
            return res;
        }

        void AddWarning(string warning, string exception,string stackTrace)
        { 
            this.Warning += warning;
            Trace.TraceError(warning + " " + exception+" "+stackTrace);
        }

        void StartService(string serviceName)
        {
            // Names are compared case-insensitively; if no service matches, the method returns
            // without error, so a missing service counts as started.
            ServiceController[] scc = ServiceController.GetServices(this.server);
            foreach (ServiceController sc in scc)
                if (sc.ServiceName.ToLower() == serviceName.ToLower())
                {
                    if (sc.Status != ServiceControllerStatus.Running)
                    {
                        // Lets a pending stop, pause or continue settle first, since Start and
                        // Continue act only from Stopped or Paused. A service in StartPending is
                        // neither started nor continued, only waited on below.
                        WaitServiceChangingStatus(sc, new System.TimeSpan(0, 1, 0));
                        if (sc.Status == ServiceControllerStatus.Stopped)
                            sc.Start();
                        else if (sc.Status == ServiceControllerStatus.Paused)
                            sc.Continue();
                        // Throws if Running is not reached within one minute, which CheckService
                        // turns into a warning.
                        sc.WaitForStatus(ServiceControllerStatus.Running, new System.TimeSpan(0, 1, 0));
                    }
                    return;
                }
        }
        void WaitServiceChangingStatus(ServiceController sc, System.TimeSpan timeout)
        {
            int step = 5;// Wait Sec. before next check
            System.TimeSpan dt = new System.TimeSpan(0, 0, step);
            // With the one-minute timeout, 60 / 5 = 12 polls, so about 60 seconds of sleeping at
            // most before the loop gives up silently.
            int maxPolls = (int)timeout.TotalSeconds / step;
            int cnt = 0;
            while (sc.Status == ServiceControllerStatus.ContinuePending || sc.Status == ServiceControllerStatus.PausePending || sc.Status == ServiceControllerStatus.StopPending)
            {
                if (cnt < maxPolls)
                {
                    cnt += 1;
                    Thread.Sleep(dt);
                    // ServiceController caches Status, so Refresh is needed for the loop condition
                    // to see a change.
                    sc.Refresh();
                }
                else
                    break;
            }
        }
        bool IsSupport2003()
        {
            bool res = true;
            try
            {
                string ver = VssWMI.getVersionOS(this.server);
                string[] sa = ver.Split(".".ToCharArray());
                // An unreachable server, a refused WMI query or a missing, empty or non-numeric
                // version throws here and is caught below, so the server is treated as unsupported.
                int iver = System.Convert.ToInt32(sa[0]);
                int isub = 0;
                if (sa.Length > 1)
                    isub += System.Convert.ToInt32(sa[1]);
                // Examples: "5.2.3790" gives 5 and 2 and is supported; "5.1.2600" is rejected;
                // "6.1.7601" passes, because the minor part matters only when the major part is 5.
                if (iver < 5)
                    res = false;
                else
                    if (iver == 5 && isub < 2)
                        res = false;
            }
            catch (System.Exception)
            {
                res = false;
            }
            // Unlike AddWarning, this path writes no trace entry.
            if (!res)
                this.Warning += string.Format(UiResources.GetText90(), this.server);
            return res;
        }
    }

    [System.Serializable]
    public class ShadowVolumes
    {
        public string volume = string.Empty;
        public List<string> listShares = new List<string>();

        public ShadowVolumes()
        { 
        }

        public ShadowVolumes(string vol, string share)
        {
            this.volume = vol;
            this.listShares.Add(share);
        }

        /// <summary>
        /// Joins shares with "; " and adds no trailing separator, so ["D:\A", "D:\B"] gives "D:\A;
        /// D:\B"; an empty list gives an empty string.
        /// </summary>
        public string ListOfFileShares()
        {
            string str = string.Empty;
            for (int i = 0; i < this.listShares.Count; i++)
            {
                str += this.listShares[i];
                if (i != this.listShares.Count - 1)
                    str += "; ";
            }
            return str;
        }

        /// <summary>
        /// Проверяет на дублирование.
        /// Если есть путь УЖЕ в списке - ничего не делает.
        /// Если в списке есть путь, который начинается с данного пути - удаляет этот путь и добавляет данный.
        /// Иначе - добавляем данный.
        /// </summary>
        /// <param name="path"></param>
        public void IsContainsShare(string path)
        {
            // Stops at the first entry that is a prefix of path or that has path as its prefix.
            // With the list ["D:\Data\A"], path "D:\Data" replaces the entry, while path
            // "D:\Data\A\B" is dropped.
            for (int i = 0; i < this.listShares.Count; i++)
            {
                if (path.StartsWith(this.listShares[i]))
                {   // Если данный путь уже есть в списке - ничего не делаем
                    return;
                }
                else if (this.listShares[i].StartsWith(path))
                {   // Если в списке найдется путь, начинающийся с данного - удаляем тот путь и добавляем данный
                    // Removes every entry under path, not just the one found, before adding path
                    // once.
                    RemoveListContains(path);
                    this.listShares.Add(path);
                    return;
                }
            }
            // Если дубликатов нету - добавляем в список
            this.listShares.Add(path);
        }

        void RemoveListContains(string path)
        {
            int count = this.listShares.Count;
            for (int i = 0; i < count; i++)
                if (this.listShares[i].StartsWith(path))
                {
                    // After a removal the next entry shifts into index i, so i and count both step
                    // back so that entry is tested too.
                    this.listShares.RemoveAt(i);
                    count -= 1;
                    i -= 1;
                }
        }


        public static List<ShadowVolumes> IsVolumeContains(List<ShadowVolumes> lsv, string vol, string path)
        {
            bool bAdd = false;
            for (int i = 0; i < lsv.Count; i++)
                if (lsv[i].volume.CompareTo(vol) == 0)
                {
                    lsv[i].IsContainsShare(path);
                    bAdd = true;
                }
            if (!bAdd)
                lsv.Add(new ShadowVolumes(vol, path));
            return lsv;
        }


    }

}
