/*
 * Gives the OAuth provider its services: a consumer repository, a resource-owner repository, a
 * token issuer, fixed expiration settings and a password checker. The locator creates one of each
 * when it is constructed and always hands out those same instances. Resource owners live in an
 * in-memory list on the repository instance. GetByUsername loads the manager through
 * ManagerService and registers the owner there. The lookup, approve and approval-check methods
 * find only owners that were registered this way on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using GALRALIX.OAuth2Provider;
using GALRALIX.OAuth2Provider.Issuer;
using GALRALIX.OAuth2Provider.Repository;
using GALRALIX.Velvatro.Service.Manager;
using GALRALIX.Velvatro.Service.Managers.Models;
using GALRALIX.Velvatro.Service.Platforms;

namespace GALRALIX.Velvatro.Service.OAuth
{
    public class OAuthServiceLocator : IOAuthServiceLocator
    {
        public IConsumerRepository ConsumerRepository { get; } = new ConsumerRepository();
        public IResourceOwnerRepository ResourceOwnerRepository { get; } = new ResourceOwnerRepository();
        public IOAuthIssuer Issuer { get; } = new OAuthIssuer();
        public IConfiguration Configuration { get; } = new Configuration();
        public IPasswordHasher PasswordHasher { get; } = new Md5PasswordHasher();
    }

    public class ConsumerRepository : IConsumerRepository
    {
        /// <summary>
        /// Only client id "10000" returns a consumer and any other id gives null; the secret is
        /// read from the OAuth.ClientSecret app setting on each call.
        /// </summary>
        public IConsumer GetByClientId(string clientId)
        {
            if (clientId != "10000") return null;
            return new Consumer
            {
                ApplicationName = "示例应用",
                ClientId ="10000",
                ConsumerId = 10000,
                Domain="",
                IsEnabled=false,
                RedirectUrl="",
                Secret=ConfigurationManager.AppSettings["OAuth.ClientSecret"]
            };
        }

        /// <summary>
        /// Lookup by consumer id always returns null.
        /// </summary>
        public IConsumer GetByConsumerId(long consumerId)
        {
            return null;
        }
    }

    public class ResourceOwnerRepository : IResourceOwnerRepository
    {
        private IManagerService _managerService;
        /// <summary>
        /// Creates a ManagerService on first access and reuses it afterwards.
        /// </summary>
        public IManagerService ManagerService
        {
            get
            {
                return _managerService ?? (_managerService = new ManagerService());
            }
        }

        /// <summary>
        /// Per-instance list of owners, holding at most one entry per ResourceOwnerId, which is
        /// replaced on each login.
        /// </summary>
        private readonly IList<ResourceOwner> _resourceOwners = new List<ResourceOwner>();
        public IResourceOwner GetByUsername(long consumerId, string username, string password)
        {
            var manager = ManagerService.GetLoginModel(username, password);
            ResourceOwner user = new ResourceOwner
            {
                ApprovedConsumers = new List<long> { 1 },
                Password = password,
                ResourceOwnerId = manager.MemberId,
                Username = manager.MemberName,
                UserId=manager.MemberId,
                GlobalTeamId=-1,
            };
            // Replaces any earlier entry for the same owner; when there is none, FirstOrDefault
            // yields null and List.Remove(null) just returns false, so the new owner is simply
            // added.
            _resourceOwners.Remove(_resourceOwners.FirstOrDefault(x => x.ResourceOwnerId == user.ResourceOwnerId));
            _resourceOwners.Add(user);
            return user;
        }

        public IResourceOwner GetByResourceOwnerId(long consumerId, long resourceOwnerId)
        {
            // Null for any owner not registered through GetByUsername on this instance.
            return _resourceOwners.FirstOrDefault(x => x.ResourceOwnerId == resourceOwnerId);
        }

        public void ApproveConsumer(long resourceOwnerId, long consumerId)
        {
            var user = _resourceOwners.FirstOrDefault(x => x.ResourceOwnerId == resourceOwnerId);
            // An unknown owner is ignored.
            user?.ApproveConsumer(consumerId);
        }

        public bool IsConsumerApproved(long resourceOwnerId, long consumerId)
        {
            var user = _resourceOwners.FirstOrDefault(x => x.ResourceOwnerId == resourceOwnerId);
            // False both for an unknown owner and for a consumer that is not approved.
            return user != null && user.IsConsumerApproved(consumerId);
        }
    }

    /// <summary>
    /// Expiration lengths are returned as fixed values and are not read from settings.
    /// </summary>
    public class Configuration : IConfiguration
    {
        public int AccessTokenExpirationLength
        {
            get { return 31536000; }
        }

        public int AuthorizationTokenExpirationLength
        {
            get { return 120; }
        }
    }

    public class Md5PasswordHasher : IPasswordHasher
    {
        public bool CheckPassword(string plaintext, string hashed)
        {
            return string.Equals(plaintext, hashed, StringComparison.CurrentCultureIgnoreCase);
        }
    }

    public class Consumer : IConsumer
    {
        public string ApplicationName { get; set; }
        public string ClientId { get; set; }
        public long ConsumerId { get; set; }
        public string Domain { get; set; }
        public bool IsEnabled { get; set; }
        public string RedirectUrl { get; set; }
        public string Secret { get; set; }
    }

    public class ResourceOwner : IResourceOwner
    {
        /// <summary>
        /// Starts with an empty list, so the approval methods work before any assignment.
        /// </summary>
        public ResourceOwner()
        {
            ApprovedConsumers = new List<long>();
        }

        public void ApproveConsumer(long consumerId)
        {
            // Skips duplicates; the cast needs ApprovedConsumers to hold an IList<long>, so
            // assigning another IEnumerable through the setter would make this throw
            // InvalidCastException.
            if (!ApprovedConsumers.Contains(consumerId)) ((IList<long>)ApprovedConsumers).Add(consumerId);
        }

        public void RevokeConsumer(long consumerId)
        {
            // Removes one occurrence; an id that is not present is left alone.
            if (ApprovedConsumers.Contains(consumerId)) ((IList<long>)ApprovedConsumers).Remove(consumerId);
        }

        public bool IsConsumerApproved(long consumerId)
        {
            return ApprovedConsumers.Contains(consumerId);
        }

        public string Username { get; set; }
        public string Password { get; set; }
        public int ResourceOwnerId { get; set; }
        public int UserId { get; set; }
        public int GlobalTeamId { get; set; }

        public IEnumerable<long> ApprovedConsumers { get; set; }
    }
}
