// Stand-in for GALRALIX.OAuth2Provider, the OAuth 2 library this project was written against, which
// cannot be had: only the types and members the project's code uses. Access tokens are the token
// data signed with HMAC-SHA256; the key is the appSettings value "OAuth2Provider.TokenKey".
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;
using GALRALIX.OAuth2Provider.Issuer;

namespace GALRALIX.OAuth2Provider
{
    public interface IOAuthServiceLocator
    {
        IOAuthIssuer Issuer { get; }
        IConfiguration Configuration { get; }
    }

    public interface IConfiguration
    {
        /// <summary>Seconds an access token stays valid.</summary>
        int AccessTokenExpirationLength { get; }
    }

    public interface IPasswordHasher
    {
    }

    public interface IConsumer
    {
    }

    public interface IResourceOwner
    {
    }

    public class OAuthException : Exception
    {
        public OAuthException(string errorDescription)
            : base(errorDescription)
        {
            ErrorDescription = errorDescription;
        }

        public string ErrorDescription { get; }
    }
}

namespace GALRALIX.OAuth2Provider.Issuer
{
    public class TokenData
    {
        public long ConsumerId { get; set; }
        public int MemberId { get; set; }
        public int TeamId { get; set; }
        public string RedirectUri { get; set; }
        /// <summary>UTC ticks of the moment the token was issued.</summary>
        public long Timestamp { get; set; }
    }

    public interface IOAuthIssuer
    {
        string GenerateAccessToken(TokenData data);
        TokenData DecodeAccessToken(string token);
    }

    public class OAuthIssuer : IOAuthIssuer
    {
        public string GenerateAccessToken(TokenData data)
        {
            var payload = Encoding.UTF8.GetBytes(string.Join("|", data.ConsumerId, data.MemberId, data.TeamId, data.Timestamp, data.RedirectUri));
            return ToBase64Url(payload) + "." + ToBase64Url(Sign(payload));
        }

        public TokenData DecodeAccessToken(string token)
        {
            try
            {
                var parts = token.Split('.');
                var payload = FromBase64Url(parts[0]);
                if (parts.Length != 2 || parts[1] != ToBase64Url(Sign(payload))) throw new FormatException();
                var fields = Encoding.UTF8.GetString(payload).Split(new[] { '|' }, 5);
                return new TokenData
                {
                    ConsumerId = long.Parse(fields[0]),
                    MemberId = int.Parse(fields[1]),
                    TeamId = int.Parse(fields[2]),
                    Timestamp = long.Parse(fields[3]),
                    RedirectUri = fields[4]
                };
            }
            catch (Exception e) when (!(e is OAuthException))
            {
                throw new OAuthException("The access token is invalid.");
            }
        }

        private static byte[] Sign(byte[] payload)
        {
            var key = ConfigurationManager.AppSettings["OAuth2Provider.TokenKey"]
                ?? throw new OAuthException("The token key setting OAuth2Provider.TokenKey is missing.");
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                return hmac.ComputeHash(payload);
            }
        }

        private static string ToBase64Url(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private static byte[] FromBase64Url(string text)
        {
            text = text.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(text.PadRight(text.Length + (4 - text.Length % 4) % 4, '='));
        }
    }
}

namespace GALRALIX.OAuth2Provider.Repository
{
    public interface IConsumerRepository
    {
    }

    public interface IResourceOwnerRepository
    {
    }
}

namespace GALRALIX.OAuth2Provider.Request
{
    /// <summary>The incoming HTTP request.</summary>
    public class HttpRequest
    {
        public HttpRequest(System.Web.HttpRequestBase request)
        {
            Inner = request;
        }

        internal System.Web.HttpRequestBase Inner { get; }
    }

    /// <summary>A request for a protected resource, carrying an access token.</summary>
    public class ResourceRequest
    {
        private readonly IOAuthServiceLocator _serviceLocator;

        public ResourceRequest(HttpRequest request, IOAuthServiceLocator serviceLocator)
        {
            _serviceLocator = serviceLocator;
            var authorization = request.Inner.Headers["Authorization"];
            AccessToken = authorization != null && authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                ? authorization.Substring(7).Trim()
                : request.Inner.QueryString["access_token"] ?? request.Inner.Form["access_token"];
        }

        /// <summary>The token of the request: Authorization: Bearer, or access_token in the query or form.</summary>
        public string AccessToken { get; }

        /// <summary>True when the token was issued here and is younger than AccessTokenExpirationLength.</summary>
        public bool Authorize()
        {
            if (string.IsNullOrWhiteSpace(AccessToken)) throw new OAuthException("The request has no access token.");
            var data = _serviceLocator.Issuer.DecodeAccessToken(AccessToken);
            return DateTime.UtcNow.Ticks - data.Timestamp < TimeSpan.FromSeconds(_serviceLocator.Configuration.AccessTokenExpirationLength).Ticks;
        }
    }
}

namespace GALRALIX.OAuth2Provider.Response
{
    public class OAuthResponse
    {
        public IDictionary<string, string> Headers { get; } = new Dictionary<string, string>();
        public string ContentType { get; set; }
        public string Body { get; set; }
    }
}
