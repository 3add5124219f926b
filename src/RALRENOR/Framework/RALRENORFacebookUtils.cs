/*
 * Builds a Graph API picture path for a user ID. For ID "42" and width 50 it returns
 * "/42/picture?g&width=50&redirect=false", and because redirect is always appended, the query part
 * is never empty.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
    public class RALRENORFacebookUtils
    {
        public static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
        {
            string url = string.Format("/{0}/picture", facebookID);
            string query = width != null ? "&width=" + width.ToString() : string.Empty;
            query += height != null ? "&height=" + height.ToString() : string.Empty;
            query += type != null ? "&type=" + type : string.Empty;
            query += "&redirect=false";

            if (query != string.Empty)
            {
                url += ("?g" + query);
            }

            return url;
        }
    }
}
