using System;

namespace Rentavel
{
    /// <summary>
    /// GBGameService exception.
    /// </summary>
    public class GBGameServicesError : Exception 
    {
        /// <summary>
        /// UNKNOWN_ERROR is the default code; codes from the native service go in NativeCode, which
        /// is -1 when none is given.
        /// </summary>
        public const int UNKNOWN_ERROR = -1;
        public const int NULL_LEADERBOARD = 1;
        public const int AUTHENTICATION_CANCELLED_OR_DISABLED = 2;
        public const int NOT_AUTHENTICATED = 3;
        public const int COULD_NOT_LOAD_USER_IMAGE = 4;
        public const int LOAD_FRIENDS_FOR_PLAYER_NOT_SUPPORTED = 5;
        public const int LOAD_FRIENDS_ERROR = 6;
        public const int LOAD_LOCAL_PLAYER_ERROR = 7;
        public const int SUBMIT_SCORE_ERROR = 8;
        public const int SUBMIT_ACHIEVEMENT_PROGRESS_ERROR = 9;
        public const int LOAD_LEADERBOARD_SCORES_ERROR = 10;

        /// <summary>
        /// Domain defaults to "Rentavel"; GameCircle failures pass "Amazon".
        /// </summary>
        public GBGameServicesError(string message, int code = GBGameServicesError.UNKNOWN_ERROR, string domain = "Rentavel", int nativeCode = -1) : base(message) 
        {
            this.Code = code;
            this.Domain = domain;
            this.NativeCode = nativeCode;
        }

        /// <summary>
        /// Gets the exception code.
        /// </summary>
        /// <value>The exception code.</value>
        public int Code {get; private set;}

        /// <summary>
        /// Gets the native code.
        /// </summary>
        /// <value>The native code.</value>
        public int NativeCode {get; private set;}

        /// <summary>
        /// Gets the domain.
        /// </summary>
        /// <value>The domain.</value>
        public string Domain {get; private set;}

        /// <summary>
        /// Creates a string with the message, code, and domain.
        /// </summary>
        /// <returns>The string.</returns>
        public override string ToString()
        {
            // The domain appears unlabelled between the code and the native code.
            return "GBGameServicesError: " + Message + "; code=" + Code + "; " + Domain + "; nativeCode=" + NativeCode;
        }


        public static GBGameServicesError CreateCouldNotLoadImageException()
        {
            return new GBGameServicesError("Could not load user image", GBGameServicesError.COULD_NOT_LOAD_USER_IMAGE);
        }

        /// <summary>
        /// A null exception falls back to the plain message instead of failing.
        /// </summary>
        public static GBGameServicesError CreateCouldNotLoadImageException(Exception e)
        {
            if (e == null)
            {
                return CreateCouldNotLoadImageException();
            }

            return new GBGameServicesError("Could not load user image: " + e.ToString(), GBGameServicesError.COULD_NOT_LOAD_USER_IMAGE);
        }
    }
}
