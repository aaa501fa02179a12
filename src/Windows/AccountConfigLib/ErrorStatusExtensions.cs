/*
 * Defines the numeric status codes for account configuration results and turns any code into
 * display text. ToUserString gives fixed wording for fourteen codes and falls back to the member's
 * name for the rest, so every value, including SUCCESS, yields a non-empty string.
 */
namespace AccountConfigLib
{
    /// <summary>
    /// Only SUCCESS has an explicit value; each later member is one more than the one before, so
    /// INVALIDSCHEMA is 1 and GACS_DISCOVERY_FAILURE is 46. Inserting or reordering members changes
    /// the numbers of every member after them.
    /// </summary>
    public enum ErrorStatus
    {
        SUCCESS = 0, 
        INVALIDSCHEMA,
        ACCOUNTEXISTS,
        AUTHCANCELLEDBYUSER,
        EMAILDISCOVERYFAILURE,
        NOACCOUNTAVAILABLE,
        REQUESTEDACCOUNTNOTAVAILABLE,
        UNKNOWNERROR,
        CERTIFICATIONFAILURE,
        URLISNOTREACHABLE,
        STOREALREADYEXISTS,
        STOREURLSUCCESS,
        REQUESTEDACCOUNTALREADYEXISTS,
        URLINVALID,
        SHOWCERTWARNING,
        PROTOCOLERROR,
        UNEXPECTEDERROR,
        NOTIMPLEMENTED,
        UNSUPPORTEDCALLSEQUENCE,
        GATEWAYNOTSUPPORTED,
        CERTIFICATEFREEFAILED,
        ALREADYPROCESSING,
        SYSTEMERROR,
        NETWORKERROR,
        CERTIFICATEERROR,
        INTERACTIONNOTALLOWED,
        LOGONNOTALLOWED,
        NOSUITABLELOGONPROTOCOL,
        DISALLOWEDBYSECURITYPOLICY,
        AUTHSERVERERROR,
        REPORTEDRESPONSEUNRECOGNIZED,
        VPNNOTPOSSIBLE,
        OUTOFLICENSES,
        SECUREBROWSENOTSUPPORTED,
        INVALIDPNATOKENCOUNT,
        SERVERCERTIFICATENOTTRUSTED,
        GETUSERPASSFROMSSON,
        HTTPREQUESTFAILED,
        HTTPCANNOTCONNECT,
        HTTPNAMENOTRESOLVED,
        MISSINGSERVERCERTIFICATE,
        MULTIPLECONFIGSTORESFOUND,
        CONFIGURATIONREQUESTMISSING,
        PUBLICCERTIFICATECHAINERROR,
        SECONDARYSTOREADDITIONNOTALLOWED,
        SECONDARYSTOREADDITIONNOTALLOWEDGACSHYBRID,
        GACS_DISCOVERY_FAILURE
    }

    public static class ErrorStatusExtensions
    {
        /// <summary>
        /// Codes with no case below, such as UNKNOWNERROR or SUCCESS, come back as their member
        /// name, e.g. "UNKNOWNERROR".
        /// </summary>
        public static string ToUserString(this ErrorStatus error)
        {
            switch (error)
            {
                case ErrorStatus.INVALIDSCHEMA:
                    return "Unable to parse the schema OR schema doesn't have any account info";
                case ErrorStatus.EMAILDISCOVERYFAILURE:
                    return "Email Discovery Failure";
                case ErrorStatus.NOACCOUNTAVAILABLE:
                    return "No account is available at the moment";
                case ErrorStatus.REQUESTEDACCOUNTNOTAVAILABLE:
                    return "Requested account is not available at the moment";
                case ErrorStatus.CERTIFICATIONFAILURE:
                    return "Certification Failure";
                case ErrorStatus.REQUESTEDACCOUNTALREADYEXISTS:
                    return "Requested account already exists";
                case ErrorStatus.SHOWCERTWARNING:
                    return "Certification Warning";
                case ErrorStatus.URLINVALID:
                    return "Invalid URL Provided";
                case ErrorStatus.NETWORKERROR:
                    return "Network Error";
                case ErrorStatus.AUTHCANCELLEDBYUSER:
                    return "Authentication Cancled By User";
                case ErrorStatus.CONFIGURATIONREQUESTMISSING:
                    return "Configuration Request Missing";
                case ErrorStatus.LOGONNOTALLOWED:
                    return "Logon Not Allowed";
                case ErrorStatus.DISALLOWEDBYSECURITYPOLICY:
                    return "Disallowed Security Policy";
                case ErrorStatus.GACS_DISCOVERY_FAILURE:
                    return "GACS Discovery Failure";
                // The fallback also covers a number cast to ErrorStatus that matches no member:
                // its digits come back as text, e.g. 999 gives "999".
                default:
                    return error.ToString();
            }
        }
    }
}
