/*
 * Lets a COM client find, inspect and run schedule algorithms packaged as DLLs in a directory.
 * Every public entry point first turns a directory and algorithm name into a DLL path with
 * GetFullPath, which rejects names that resolve outside the directory. It then loads that assembly
 * and looks for classes whose direct base type is BaseScheduleAlgorithm. ExecuteAlgoritm and
 * GetAlgorithmScheduleOptionList create such a class, hand it the caller's COM objects, run it,
 * and then release those COM references and force a garbage collection. GetAlgorithmList scans a
 * directory and returns the names of the DLLs that pass the same check.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;
using Netsis.Schedule;
using ScheduleDataModel;
using System.Linq;

namespace ScheduleAlgorithmBridge
{

/// <summary>
/// Exposed to COM under a fixed GUID so that native clients can create the bridge and call its
/// public methods.
/// </summary>
[ComVisible(true)]
[Guid("B8D25829-6C61-42a6-9487-BAF47E7F0559")]

    
    public class BridgeClass 
    {

        public string TestCommunication(string TestData)
        {
            return "Test Comm OK.";
        }

		public string TestCommunication2(string TestData)
        {
            return "Test Comm OK.";
        }
        /// <summary>
        /// Returns 1 in every case that does not throw. NetProfilerResult stays empty when the
        /// assembly holds no qualifying class.
        /// </summary>
        public int ExecuteAlgoritm(string SearchDirectory, string AlgorithmName, IScheduleData ScheduleData, IScheduleOptionList ScheduleOptionList, out string NetProfilerResult)
        {
            string fullPath = GetFullPath(SearchDirectory, AlgorithmName);
            
            Assembly asm = GetLoadedAlgorithmAssembly(fullPath);
            NetProfilerResult = "";
            // Only the first qualifying class is run, because of the break below. Classes that
            // derive from BaseScheduleAlgorithm through an intermediate class are not matched.
            foreach (Type asmClass in asm.GetTypes().Where(p => p.BaseType == typeof(BaseScheduleAlgorithm)))
            {
                IScheduleAlgorithm Algorithm;
                Algorithm = Activator.CreateInstance(asmClass) as IScheduleAlgorithm;
                Algorithm.ScheduleData = ScheduleData;
             
                Algorithm.ScheduleOptionList = ScheduleOptionList;
                Algorithm.ExecuteAlgorithm();
                NetProfilerResult = Algorithm.GetNetProfilerResult();
                break;
            }

            // The caller's schedule data and option list are released here even when no algorithm
            // ran. If loading the assembly throws, they are never released.
            Marshal.ReleaseComObject(ScheduleData);
            Marshal.ReleaseComObject(ScheduleOptionList);
            GC.Collect();
            return 1;
        }

        /// <summary>
        /// Any load failure is rethrown as a BaseAlgorithmException that carries the path and this
        /// method's name, with the original exception as the inner one.
        /// </summary>
        private Assembly GetLoadedAlgorithmAssembly(string fullPath)
        {
            Assembly r = null;
            try
            {
                r=Assembly.LoadFrom(fullPath);
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Çizelgelme algoritması " + fullPath + " dosyasından yüklenmesi sıranında hata", "GetLoadedAlgorithmAssembly",e);
            }

            return r;
        }

        /// <summary>
        /// Trailing backslashes are trimmed so that exactly one separator joins the directory and
        /// the name. For example, "C:\Algs\" with "Sched" gives "C:\Algs\Sched.dll".
        /// </summary>
        private string GetFullPath(string SearchDirectory, string AlgorithmName)
        {
            string cleanSearchDirectory = SearchDirectory.TrimEnd(new char[] { '\\' });
            string fullPath = string.Format("{0}\\{1}.dll", cleanSearchDirectory, AlgorithmName);
            // Both paths are normalised so that ".." segments are resolved before the containment
            // check. A name such as "..\Other" resolves outside "C:\Algs\" and raises
            // ArgumentException.
            string baseFullPath = Path.GetFullPath(cleanSearchDirectory + "\\");
            string resolvedFullPath = Path.GetFullPath(fullPath);
            if (!resolvedFullPath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Algorithm name must refer to a file inside the search directory.", "AlgorithmName");
            // The unnormalised path is returned. It is the same one the check accepted.
            return fullPath;
        }

        public bool IsAlgorithm(string SearchDirectory, string AlgorithmName)
        {
			string fullPath = GetFullPath(SearchDirectory,AlgorithmName);

            if (isTypeOfBaseSchedulealgorithm(fullPath))
                return true;

            return false;
        }

        /// <summary>
        /// Returns true as soon as one direct subclass of BaseScheduleAlgorithm is found. Every
        /// failure, including one already wrapped by the loader, is wrapped again in a
        /// BaseAlgorithmException.
        /// </summary>
        private bool isTypeOfBaseSchedulealgorithm(string fullPath)
        {
            try
            {
                foreach (Type asmClass in GetLoadedAlgorithmAssembly(fullPath).GetTypes().Where(p => p.BaseType == typeof(BaseScheduleAlgorithm)))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Algoritmanın kontrolu sırasında hata", "isTypeOfBaseSchedulealgorithm",e);
            }
            return false;
        }

        public string GetAlgorithmList(string SearchDirectory)
        {
            List<string> FilterList = new List<string>();
            // Directories whose path lacks the text "IUP" are not scanned, so the result is an
            // empty string.
            if (SearchDirectory.Contains("IUP"))
            {
                foreach (string fname in Directory.EnumerateFiles(SearchDirectory, "*.dll", SearchOption.TopDirectoryOnly))
                {
                    Uri uri = new Uri(fname);
                    bool isAlgorithm;
                    // A DLL that fails to load or inspect is skipped, so it cannot abort the whole
                    // listing.
                    try
                    {
                        isAlgorithm = isTypeOfBaseSchedulealgorithm(uri.LocalPath);
                    }
                    catch (BaseAlgorithmException)
                    {
                        continue;
                    }

                    if (isAlgorithm)
                    {
                        // The last URI segment is unescaped to get the file name, and ".dll" is
                        // removed. For example, "Fast%20Plan.dll" becomes "Fast Plan". The names
                        // are joined with "|#|".
                        string AlgorithmName = Uri.UnescapeDataString(uri.Segments[uri.Segments.Length - 1]);
                        AlgorithmName = AlgorithmName.Replace(".dll", string.Empty);

                        FilterList.Add(AlgorithmName);
                    }
                }
            }
            return string.Join("|#|", FilterList.ToArray());
        }

        /*
         Çizelgeleme alfortirması için opsiyon listesini getirir
         Algoritmanın algoritmasını alan IScheduleOptionList nesnesine set eder
         * */
        public void GetAlgorithmScheduleOptionList(string SearchDirectory, string AlgorithmName, IScheduleOptionList pScheduleOptionList, IProduct pSampleItem)
        {
            try
            {
                string fullPath = GetFullPath(SearchDirectory, AlgorithmName);
                
                // Every qualifying class in the DLL fills the same option list from the caller's
                // sample item. Any failure is wrapped in a BaseAlgorithmException.
                foreach (Type asmClass in GetLoadedAlgorithmAssembly(fullPath).GetTypes().Where(p => p.BaseType == typeof(BaseScheduleAlgorithm)))
                {
                    IScheduleAlgorithm Algorithm;
                    Algorithm = Activator.CreateInstance(asmClass) as IScheduleAlgorithm;
                    Algorithm.ScheduleOptionList = pScheduleOptionList;
                    Algorithm.SampleItem = pSampleItem;
                    Algorithm.GetScheduleOptionList();

                    Marshal.ReleaseComObject(pScheduleOptionList);
                    GC.Collect();
                
                }
            }          
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Algoritma opsiyonlarının getirilmesi sırasında hata", "GetAlgorithmScheduleOptionList",e);
            }

        }

    }
}
