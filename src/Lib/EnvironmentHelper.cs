using System;

namespace Sunny.Lib
{
    /// <summary>
    /// Defines the EnvironmentHelper class.
    /// </summary>
    public static class EnvironmentHelper
    {
        /// <summary>
        /// Gets the folder that the running program's own files are in.
        /// </summary>
        public static string CurrentExecuteDir
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }
    }
}
