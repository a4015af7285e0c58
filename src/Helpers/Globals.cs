/*
 * Holds compile-time constants for the whole application: about-window text, install directory and
 * name, license and trial settings, error dialog text and process exit codes. Being const, each
 * value is copied into the code that reads it.
 */
namespace ScanX.Helpers
{
    static class Globals
    {
        // ABOUT
        internal const string ABOUT_MESSAGE             = "At least once a month you should run Fix PC Plus to fix registry errors on your computer. Your Computers' registry is an important part of your computer; however, it is not the only part of your computer. It is also important that you have security protection software to guard against malicous software. An anti-virus and an anti-malmare protection software is highly recommended to obtain to keep your computer information and access secured.";

        // APP INSTALLATION
        internal const string APP_DIRECTORY                 = @"FixPCPlus\";
        internal const string APP_NAME                      = "Fix PC Plus";

        // LICENSE
        internal const string CODE                          = "UNLOCKED 0123456";
        internal const string COMPANY_NAME                  = "GET KEY AND REGISTER NOW";
        /// <summary>
        /// FILENAME_LICENSE already ends with EXTENSION_LICENSE_FILE, so change both together.
        /// </summary>
        internal const string EXTENSION_LICENSE_FILE        = ".lic";
        internal const string FILENAME_LICENSE              = "license.lic";
        internal const int    REMINDER_DELAY                = 5;
        internal const string SECRET                        = "<SECRET>";
        internal const string SITE_MAIN                     = "https://www.vendor.example/scanx/registration/index.php";
        internal const string SITE_PURCHASE                 = "https://www.vendor.example/scanx/registration/learnmore.html";
        internal const bool   TRIAL_CLOSE                   = false;
        internal const bool   TRIAL_ENABLED                 = false;
        /// <summary>
        /// Both trial switches are false. TRIAL_LENGTH and REMINDER_DELAY carry no unit here, so
        /// check their readers before changing them.
        /// </summary>
        internal const int    TRIAL_LENGTH                  = 14400;

        // ERROR MESSAGES
        internal const string ERROR_FATAL_EXCEPTION         = "Fix PC Plus encountered a fatal exception and the process was terminated.";
        internal const string ERROR_PATH_LOADING_FAILURE    = "The base directories could not be created. You may not have the privilges required to run or install this software on this computer.";
        /// <summary>
        /// Ends with a colon and space so that a directory path can be appended directly.
        /// </summary>
        internal const string ERROR_PATH_LOADING_DETAILS    = "Bad Permissions. Check your credentials and directory permissions for directory: ";
        internal const string ERROR_PATH_LOADING_TITLE      = "The application can not continue because of directory permissions failure.";

        // EXIT CODES
        internal const int EXIT_SUCCESS     = 0;
        /// <summary>
        /// Nonzero codes let a calling process tell a conditional exit from one caused by an
        /// exception, while 0 keeps the usual meaning of success.
        /// </summary>
        internal const int EXIT_CONDITIONAL = 1;
        internal const int EXIT_EXCEPTION   = 2;
    }
}
