/*
 * Keeps a Parse account tied to this device, plus a local copy of the player's profile. Start
 * hashes the device identifier into a username and hashes that result again into a password.
 * CheckCurrentSession then begins a chain routed through HandleEvent: an existing session copies
 * the profile fields into ProfileData, no session attempts a login, and a failed login signs up
 * through a cloud function and then logs in. ParseSave writes the local ProfileData back to the
 * user object. Subscribers to OnProfile receive the activities passed to PublishEvent.
 */
using Managers;
using Parse;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Modules
{
    /// <summary>
    /// Serializable holder for the three profile strings, which start empty rather than null.
    /// </summary>
    [System.Serializable]
    public class ProfileData
    {
        #region Data Members

        string _playerName = string.Empty;
        public string PlayerName
        {
            get { return _playerName; }
            set { _playerName = value; }
        }

        string _playerNumber = string.Empty;
        public string PlayerNumber
        {
            get { return _playerNumber; }
            set { _playerNumber = value; }
        }

        string _playerCountryCode = string.Empty;
        public string PlayerCountryCode
        {
            get { return _playerCountryCode; }
            set { _playerCountryCode = value; }
        }


        #endregion

        #region Class Members

        /// <summary>
        /// Profile Database
        /// </summary>
        public ProfileData()
        {
            _playerName = string.Empty;
            _playerNumber = string.Empty;
            _playerCountryCode = string.Empty;
        }

        #endregion
    }

    /// <summary>
    /// Start must run before ParseCreate or ParseLogin, because they use the hashed credential
    /// strings that Start sets.
    /// </summary>
    public class ProfileModule : MonoBehaviour
    {
        #region Methods

        /// <summary>
        /// On Profile Response
        /// </summary>
        /// <param name="action">Action</param>
        /// <param name="code">Response</param>
        public delegate void ProfileEvent(ProfileActivity action, string code);

        /// <summary>
        /// Event
        /// </summary>
        public static event ProfileEvent OnProfile;

        /// <summary>
        /// Device Id
        /// </summary>
        string uniqueDeviceString = null;

        /// <summary>
        /// Password for the device (for Login)
        /// </summary>
        string uniquePasswordString = null;

        /// <summary>
        /// Local data store
        /// </summary>
        ProfileData data = null;

        /// <summary>
        /// Data Property
        /// </summary>
        public ProfileData Data
        {
            // Null until ParseUpdateLocal runs, and replaced by a new object each time it runs.
            get { return data; }
        }

        #endregion

        #region Methods

        // Use this for initialization
        void Start()
        {
            // SHA-1 gives 20 bytes, written as 40 uppercase hex characters, so the same device
            // identifier always yields the same username.
            uniqueDeviceString = DeviceIdString(SystemInfo.deviceUniqueIdentifier);
            // The password is derived from the username hash alone, so it is as stable as the
            // device identifier.
            uniquePasswordString = DevicePasswordString(uniqueDeviceString);

            CheckCurrentSession();
        }

        /// <summary>
        /// Checking Current user session
        /// </summary>
        public void CheckCurrentSession()
        {
            Init();
        }

        public void ParseCreate()
        {
            // A new random email is made on every sign-up attempt.
            CloudUserCreate(uniqueDeviceString, uniquePasswordString, AnonEmailString());
        }

        public void ParseLogin()
        {
            Login(uniqueDeviceString, uniquePasswordString);
        }

        public void ParseLogout()
        {
            Logout();
        }

        public void ParseUpdateLocal()
        {
            // A new ProfileData replaces the old one, so code still holding the previous Data
            // object does not see these values.
            data = new ProfileData();

            // Set Current Username from Login;
            data.PlayerName = (string)ParseUser.CurrentUser["playerName"];
            // The casts expect string values, which is how CloudUserCreate stores these fields.
            data.PlayerNumber = (string)ParseUser.CurrentUser["playerNumber"];
            data.PlayerCountryCode = (string)ParseUser.CurrentUser["playerCountry"];

            HandleEvent(ProfileActivity.UserUpdateLocalSuccess);
        }

        public void ParseSave()
        {
            Save();
        }

        /// <summary>
        /// Publish profile handling Activity to Managers
        /// </summary>
        /// <param name="action">Action</param>
        /// <param name="code">Response</param>
        void PublishEvent(ProfileActivity action, string code = "")
        {
            // The null check skips raising the event when nothing is subscribed.
            if (OnProfile != null)
                OnProfile(action, code);
        }

        /// <summary>
        /// Procedural steps to consider on returned process codes.
        /// </summary>
        /// <param name="action">Action</param>
        /// <param name="code">Response</param>
        void HandleEvent(ProfileActivity action, string code = "")
        {
            Manager.Debug.Display("Handling Event - " + action.ToString() + code.ToString());
            // Routes each activity to its next step. A current session or a successful login
            // refreshes the local profile, an expired session tries a login, and a login error
            // tries a sign-up. Cases with empty bodies, and activities with no case such as
            // LogoutSuccess or the save results, end the chain after the log line above.
            switch (action)
            {
                case ProfileActivity.LoginSessionCurrent:
                    {
                        ParseUpdateLocal();
                    }
                    break;

                case ProfileActivity.LoginSessionExpired:
                    {
                        ParseLogin();
                    }
                    break;

                // Any login failure, whatever its cause, leads to a sign-up attempt with the same
                // device credentials.
                case ProfileActivity.LoginError:
                    {
                        ParseCreate();
                    }
                    break;

                case ProfileActivity.LoginSuccess:
                    {
                        ParseUpdateLocal();
                    }
                    break;

                case ProfileActivity.ServerError:
                    {
                    }
                    break;

                case ProfileActivity.ConnectionError:
                case ProfileActivity.UnknownConnectionError:
                    {
                    }
                    break;

                case ProfileActivity.UserUpdateLocalSuccess:
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// generates sha1 device encrypted id
        /// </summary>
        /// <param name="deviceId">Device Identifier</param>
        /// <returns>Encrypted Device String</returns>
        string DeviceIdString(string deviceId)
        {
            // SHA-1 of the UTF-8 bytes. BitConverter writes pairs such as "A1-B2-…", and removing
            // the dashes leaves 40 hex characters.
            var sha1 = new SHA1CryptoServiceProvider();
            byte[] sha1bytes = Encoding.UTF8.GetBytes(deviceId);
            string sha1string = BitConverter.ToString(sha1.ComputeHash(sha1bytes)).Replace("-", string.Empty);
            return sha1string;
        }

        string DevicePasswordString(string deviceString)
        {
            // Same hashing as DeviceIdString, applied to its output, so the password is the SHA-1
            // hex of the username hex.
            var sha1 = new SHA1CryptoServiceProvider();
            byte[] sha1bytes = Encoding.UTF8.GetBytes(deviceString);
            string sha1string = BitConverter.ToString(sha1.ComputeHash(sha1bytes)).Replace("-", string.Empty);
            return sha1string;
        }

        string AnonEmailString()
        {
            // A GUID without dashes is 32 hex characters. The fixed domain suffix is appended to
            // it to form the address.
            string emailString = System.Guid.NewGuid().ToString().Replace("-", string.Empty);
            emailString = emailString + "@no-reply.com";
            return emailString;
        }

        /// <summary>
        /// Initial Parse Authentican Setup
        /// </summary>
        void Init()
        {
            // A cached CurrentUser counts as a live session; it is not checked with the server
            // here.
            if (ParseUser.CurrentUser == null)
            {
                HandleEvent(ProfileActivity.LoginSessionExpired);
                return;
            }
            else
            {
                HandleEvent(ProfileActivity.LoginSessionCurrent);
                return;
            }
        }

        /// <summary>
        /// Authenticate User with device id
        /// </summary>
        /// <param name="username">Username</param>
        /// <param name="password">Password</param>
        void Login(string username, string password)
        {
            Manager.Debug.Display("LoginAsync");
            // A failed or cancelled login goes on to sign-up, and a successful one refreshes the
            // local profile.
            ParseUser.LogInAsync(username, password).ContinueWith(task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("Got an error...");
                    HandleEvent(ProfileActivity.LoginError);

                    return;
                }
                else
                {
                    HandleEvent(ProfileActivity.LoginSuccess);
                }

            });
        }

        /// <summary>
        /// Occurrences with our logout.
        /// </summary>
        void Logout()
        {
            // LogOut clears CurrentUser, so the next CheckCurrentSession takes the login path.
            ParseUser.LogOut();
            HandleEvent(ProfileActivity.LogoutSuccess);
        }

        /// <summary>
        /// Save Profile Update
        /// </summary>
        void Save()
        {
            // Save Local to Server
            ParseUser.CurrentUser["playerName"] = data.PlayerName;
            ParseUser.CurrentUser["playerNumber"] = data.PlayerNumber;
            ParseUser.CurrentUser["playerCountry"] = data.PlayerCountryCode;
            // The fields are read from data, so ParseUpdateLocal must have run first. The save
            // result arrives as UserSaveError or UserSaveSuccess, which HandleEvent only logs.
            ParseUser.CurrentUser.SaveAsync().ContinueWith(task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    HandleEvent(ProfileActivity.UserSaveError);
                    return;
                }
                else
                {
                    HandleEvent(ProfileActivity.UserSaveSuccess);
                }

            });

        }

        /// <summary>
        /// Actual Parse.Create
        /// </summary>
        /// <param name="username">User</param>
        /// <param name="password">Password</param>
        /// <param name="email">Email</param>
        void CloudUserCreate(string username, string password, string email)
        {
            // The starting values every new account gets, sent with the credentials to the SignUp
            // cloud function.
            var data = new Dictionary<string, object> {
                { "username", username },
                { "password", password },
                { "email", email },
                { "playerName", "player" },
                { "playerNumber", "00" },
                { "playerCountry" , "--"}

            };

            // The cloud function can report an error inside a successful result through a "code"
            // entry. Both a faulted task and that entry are therefore checked.
            ParseCloud.CallFunctionAsync<Dictionary<string, object>>("SignUp", data).ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    ParseException e = (ParseException)task.Exception.InnerExceptions[0];
                    // A fault whose message begins with the host-resolution text is classed as a
                    // connection error, and any other fault as unknown. Either way the Parse error
                    // code goes along as a string.
                    if (e.Message.StartsWith("Could not resolve"))
                    {
                        HandleEvent(ProfileActivity.ConnectionError, e.Code.ToString());
                    }
                    else
                    {
                        HandleEvent(ProfileActivity.UnknownConnectionError, e.Code.ToString());
                    }
                    return;
                }
                else
                {

                    object _code;

                    if (task.Result.TryGetValue("code", out _code))
                    {

                        // The number is formatted with its name from the Parse error enum. A value
                        // with no enum member prints as its number, so 9999 gives "Code 9999
                        // 9999".
                        Int32 errorCode = System.Convert.ToInt32(_code);
                        string err = ((ParseException.ErrorCode)errorCode).ToString();
                        string message = string.Format("Code {0} {1}", _code, err);

                        HandleEvent(ProfileActivity.UserCreateError, message);

                    }
                    else
                    {

                        HandleEvent(ProfileActivity.UserCreateSuccess);
                        // A session is then opened by logging in with the same credentials, which
                        // on success refreshes the local profile.
                        Login(username, password);
                    }
                }

            });
        }

        #endregion
    }
}
