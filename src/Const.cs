using System.Configuration;

using Sunny.Lib;

namespace Sunny.MailSender
{
    /// <summary>
    /// Defines the Const class.
    /// </summary>
    public static class Const
    {
        /// <summary>
        /// Path for Template
        /// </summary>
        private static string selectedTemplatePath = string.Empty;

        /// <summary>
        /// Gets or sets the path of selected template
        /// </summary>
        /// <value>
        /// The Selected Template Path.
        /// </value>
        public static string SelectedTemplatePath
        {
            // The path is read once from app settings, made relative to the executable's folder,
            // and then cached.
            get
            {
                if (string.IsNullOrEmpty(selectedTemplatePath))
                {
                    // This throws NullReferenceException when the "SelectedTemplatePath" setting
                    // is missing.
                    selectedTemplatePath = ConfigurationSettings.AppSettings["SelectedTemplatePath"].ToString();
                    // Path.Combine returns the setting unchanged when it is already an absolute
                    // path.
                    selectedTemplatePath = System.IO.Path.Combine(EnvironmentHelper.CurrentExecuteDir, selectedTemplatePath);
                }

                return selectedTemplatePath;
            }
        }


        /// <summary>
        /// Path for sample file
        /// </summary>
        public static string CommandSampleFile = System.IO.Path.Combine(EnvironmentHelper.CurrentExecuteDir, "Sample.txt");
    }
}
