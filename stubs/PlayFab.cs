// Stand-in for the PlayFab client SDK (PlayFab, PlayFab.ClientModels): a plain in-memory sign-in
// and back-end service, not the real one. Accounts and statistics live in memory, cloud scripts
// answer with what they were sent, title news are whatever the host put in PlayFabStandIn.TitleNews.
// Callbacks run at once (synchronously).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using PlayFab.ClientModels;

namespace PlayFab
{
    /// <summary>JSON printing as the SDK offers it, done by System.Text.Json (public fields included).</summary>
    public static class SimpleJson
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            ReferenceHandler = ReferenceHandler.IgnoreCycles,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            Converters = { new ObjectKeyDictionaryConverterFactory() },
        };

        public static string SerializeObject(object json)
        {
            return json == null ? "null" : JsonSerializer.Serialize(json, json.GetType(), Options);
        }

        // Dictionaries keyed by object (such as Photon's Hashtable) are printed with the keys as text.
        private sealed class ObjectKeyDictionaryConverterFactory : JsonConverterFactory
        {
            public override bool CanConvert(Type typeToConvert) =>
                typeof(IDictionary<object, object>).IsAssignableFrom(typeToConvert);

            public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options) =>
                (JsonConverter)Activator.CreateInstance(typeof(ObjectKeyDictionaryConverter<>).MakeGenericType(typeToConvert));
        }

        private sealed class ObjectKeyDictionaryConverter<T> : JsonConverter<T> where T : IDictionary<object, object>
        {
            public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
                throw new NotSupportedException("SimpleJson stand-in only prints object-keyed dictionaries.");

            public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
            {
                writer.WriteStartObject();
                foreach (KeyValuePair<object, object> pair in value)
                {
                    writer.WritePropertyName(Convert.ToString(pair.Key, CultureInfo.InvariantCulture) ?? string.Empty);
                    if (pair.Value == null) writer.WriteNullValue();
                    else JsonSerializer.Serialize(writer, pair.Value, pair.Value.GetType(), options);
                }
                writer.WriteEndObject();
            }
        }
    }

    public class PlayFabError
    {
        /// <summary>
        /// The stub's error carries only this message; the SDK's PlayFabError also carries the HTTP
        /// code, an error code and error details.
        /// </summary>
        public string ErrorMessage;
        public override string ToString() => ErrorMessage;
    }

    /// <summary>The stand-in's state, for the host and tests: news to hand out, cloud script calls made.</summary>
    public static class PlayFabStandIn
    {
        /// <summary>The news GetTitleNews returns, newest first as the host puts them in.</summary>
        public static List<TitleNewsItem> TitleNews = new List<TitleNewsItem>();

        /// <summary>Every ExecuteCloudScript request received, in order.</summary>
        public static List<ExecuteCloudScriptRequest> CloudScriptCalls = new List<ExecuteCloudScriptRequest>();

        internal sealed class Account
        {
            public SortedDictionary<string, int> Statistics = new SortedDictionary<string, int>(StringComparer.Ordinal);
        }

        internal static readonly Dictionary<string, Account> AccountsByCustomId = new Dictionary<string, Account>();
        internal static Account LoggedIn;

        /// <summary>Forgets accounts, news, cloud script calls and the login.</summary>
        public static void Reset()
        {
            AccountsByCustomId.Clear();
            TitleNews.Clear();
            CloudScriptCalls.Clear();
            LoggedIn = null;
        }
    }

    public static class PlayFabClientAPI
    {
        private static void Fail(Action<PlayFabError> onError, string message) =>
            onError?.Invoke(new PlayFabError { ErrorMessage = message });

        public static bool IsClientLoggedIn() => PlayFabStandIn.LoggedIn != null;

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> onSuccess, Action<PlayFabError> onError)
        {
            if (request == null || string.IsNullOrEmpty(request.CustomId)) { Fail(onError, "CustomId is required."); return; }
            if (!PlayFabStandIn.AccountsByCustomId.TryGetValue(request.CustomId, out PlayFabStandIn.Account account))
            {
                if (!request.CreateAccount) { Fail(onError, "User not found."); return; }
                account = new PlayFabStandIn.Account();
                // The stub creates a new account with no title or server check, while the real
                // service also keeps a PlayFab id for the account.
                PlayFabStandIn.AccountsByCustomId[request.CustomId] = account;
            }
            PlayFabStandIn.LoggedIn = account;
            onSuccess?.Invoke(new LoginResult());
        }

        /// <summary>Sets each statistic of the logged-in account to the value sent.</summary>
        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> onSuccess, Action<PlayFabError> onError)
        {
            if (!IsClientLoggedIn()) { Fail(onError, "Must be logged in to call this method."); return; }
            if (request?.Statistics == null) { Fail(onError, "Statistics are required."); return; }
            foreach (StatisticUpdate update in request.Statistics)
            {
                if (update == null || string.IsNullOrEmpty(update.StatisticName)) { Fail(onError, "Every statistic needs a name."); return; }
            }
            foreach (StatisticUpdate update in request.Statistics)
                PlayFabStandIn.LoggedIn.Statistics[update.StatisticName] = update.Value;
            onSuccess?.Invoke(new UpdatePlayerStatisticsResult());
        }

        /// <summary>Returns every statistic stored for the logged-in account, by name.</summary>
        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> onSuccess, Action<PlayFabError> onError)
        {
            if (!IsClientLoggedIn()) { Fail(onError, "Must be logged in to call this method."); return; }
            onSuccess?.Invoke(new GetPlayerStatisticsResult
            {
                Statistics = PlayFabStandIn.LoggedIn.Statistics
                    .Select(s => new StatisticValue { StatisticName = s.Key, Value = s.Value }).ToList(),
            });
        }

        /// <summary>Records the call and answers with the parameter it was sent.</summary>
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> onSuccess, Action<PlayFabError> onError)
        {
            if (request == null || string.IsNullOrEmpty(request.FunctionName)) { Fail(onError, "FunctionName is required."); return; }
            PlayFabStandIn.CloudScriptCalls.Add(request);
            onSuccess?.Invoke(new ExecuteCloudScriptResult { FunctionName = request.FunctionName, FunctionResult = request.FunctionParameter });
        }

        /// <summary>Returns the host's news, at most Count of them when Count is set.</summary>
        public static void GetTitleNews(GetTitleNewsRequest request, Action<GetTitleNewsResult> onSuccess, Action<PlayFabError> onError)
        {
            IEnumerable<TitleNewsItem> news = PlayFabStandIn.TitleNews;
            if (request?.Count is int count && count >= 0) news = news.Take(count);
            onSuccess?.Invoke(new GetTitleNewsResult { News = news.ToList() });
        }
    }
}

namespace PlayFab.ClientModels
{
    public class TitleNewsItem
    {
        public string Body;
        public string NewsId;
        public DateTime Timestamp;
        public string Title;
    }

    public class LoginWithCustomIDRequest
    {
        public string CustomId;
        /// <summary>
        /// This is a plain bool here, while the SDK declares CreateAccount as bool?; leaving it
        /// unset means false in this stub.
        /// </summary>
        public bool CreateAccount;
    }

    /// <summary>
    /// The stub's login result is empty; the SDK's LoginResult carries values such as PlayFabId,
    /// SessionTicket and NewlyCreated.
    /// </summary>
    public class LoginResult { }

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
    }

    public class UpdatePlayerStatisticsRequest
    {
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult { }

    /// <summary>
    /// The stub's request is empty, so no list of statistic names can be sent, unlike the SDK's
    /// request, and GetPlayerStatistics returns every stored statistic in ordinal name order.
    /// </summary>
    public class GetPlayerStatisticsRequest { }

    public class StatisticValue
    {
        public string StatisticName;
        public int Value;
    }

    public class GetPlayerStatisticsResult
    {
        public List<StatisticValue> Statistics;
    }

    public class ExecuteCloudScriptRequest
    {
        public string FunctionName;
        public object FunctionParameter;
    }

    public class ExecuteCloudScriptResult
    {
        public string FunctionName;
        public object FunctionResult;
    }

    public class GetTitleNewsRequest
    {
        public int? Count;
    }

    public class GetTitleNewsResult
    {
        public List<TitleNewsItem> News;
    }
}
