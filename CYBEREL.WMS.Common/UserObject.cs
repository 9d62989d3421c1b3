/*
 * Keeps the signed-in user for the whole process as a single lazily created instance. Login looks
 * the user up by IDS in the Users table, copies the name, ID, IDS and admin flag, and builds a
 * terminal label. When no row comes back, it clears the fields and throws, so ID stays -1 and the
 * strings stay empty.
 */
using System;
using System.Linq;
using System.Net;
using CYBEREL.WMS.Database;
using CYBEREL.WMS.Database.Client;

namespace CYBEREL.WMS.Common
{
    public class UserObject
    {
        static UserObject _instance;

        public static UserObject Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new UserObject();
                return _instance;
            }            
        }

        public string UserName { get; private set; }
        public int ID { get; private set; }
        public string IDS { get; private set; }
        public string Terminal { get; private set; }
        public bool Admin { get; set; }

        private UserObject()
        {
            UserName = string.Empty;
            ID = (-1);
            IDS = string.Empty;
            Terminal = string.Empty;
            Admin = false;
        }

        /// <summary>
        /// The constructor is private, so this can only run on the object that Instance created,
        /// and the writes through _instance land on that same object.
        /// </summary>
        public void Login(string login, string version)
        {
            String stm = "SELECT ID, IDS, Text, Admin FROM CYBEREL_WMS.dbo.Users WHERE IDS = @Login";

            System.Data.DataTable dt = DatabaseClient.ExecuteQuery(stm, new SQLParameter[] { new SQLParameter()
            {
                Name = "@Login",
                Value = login
            } }).Tables[0];

            if (dt != null && dt.Rows.Count != 0)
            {
                _instance.UserName = dt.Rows[0]["Text"].ToString();
                _instance.ID = Convert.ToInt32(dt.Rows[0]["ID"]);
                _instance.IDS = dt.Rows[0]["IDS"].ToString();
                // Joins the host's first resolved address with "/v." and the first three
                // characters of version, so "1.2.5" gives "/v.1.2"; a version shorter than three
                // characters throws.
                _instance.Terminal = Dns.GetHostEntry(Dns.GetHostName()).AddressList.First().ToString() + "/v." + version.Substring(0, 3);
                _instance.Admin = Convert.ToBoolean(dt.Rows[0]["Admin"]);
            }
            else
            {
                ResetUser();
                throw new Exception("Uživatel nenalezen!");
            }
        }

        private void ResetUser()
        {
            UserName = string.Empty;
            ID = (-1);
            IDS = string.Empty;
            Terminal = string.Empty;
            Admin = false;
        }
    }
}
