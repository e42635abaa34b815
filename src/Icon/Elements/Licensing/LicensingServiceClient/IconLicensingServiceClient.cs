using Icon.Elements.Licensing.LicensingServiceClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace Icon.Elements.Licensing.LicensingServiceClient
{
    /// <summary>
    /// Request and response shapes for the licensing service JSON. Property names form the wire
    /// format, so renaming one changes the payload.
    /// </summary>
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class AllocateLicensesRequest
    {
        public int Quantity { get; set; }
    }

    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class AllocateLicencesResponse { }

    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class GetLicenseTypesResponse
    {
        public class LicenseType
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            /// <summary>
            /// NumberTotal and NumberUsed give the available count by subtraction. For example, 10
            /// total with 7 used leaves 3.
            /// </summary>
            public int NumberTotal { get; set; }
            public int NumberUsed { get; set; }
        }
        public List<LicenseType> LicenseTypes { get; set; }
    }

    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class NewLicenseRequest
    {
        /// <summary>
        /// Holds the request file's XML as one string inside the JSON body, not as nested JSON.
        /// </summary>
        public string ReqXml { get; set; } // Stringified .req XML
        public string Reference { get; set; }
    }

    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class NewLicenseResponse
    {
        public string LicenseXml { get; set; } // Stringified .lic XML
    }

    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class CreateCustomerRequest
    {
        public string CustomerName { get; set; }
    }

    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class GetCustomersResponse
    {
        public List<Customer> Customers { get; set; }
    }
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class Customer
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}

namespace App.Signing
{
    /// <summary>
    /// Wraps one HttpClient with Basic-style credentials fixed at construction. Changing the user
    /// or password needs a new instance.
    /// </summary>
    public class LicensingClient
    {
        public LicensingClient(string userId, string password)
        {
            _userId = userId;
            _password = password;
            _client = new HttpClient();
            _client.BaseAddress = new Uri(AppStrings.ServiceBaseUrl());
            _client.DefaultRequestHeaders.Accept.Clear();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(AppStrings.JsonMediaType()));
            _client.DefaultRequestHeaders.Add(AppStrings.UserAgentHeaderName(), AppStrings.UserAgentHeaderValue());

            //encode credentials (base 64)
            var asBytes = Encoding.ASCII.GetBytes(_userId + AppStrings.CredentialSeparator() + _password);
            _client.DefaultRequestHeaders.Authorization =
              new AuthenticationHeaderValue(AppStrings.AuthenticationScheme(), Convert.ToBase64String(asBytes));
        }
        public async Task<GetCustomersResponse> GetCustomersAsync()
        {
            var response = await _client.GetAsync(AppStrings.CustomersRoute());
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<GetCustomersResponse>();
        }

        public async Task<GetCustomersResponse> CreateCustomerAsync(string customerName)
        {
            CreateCustomerRequest request = new CreateCustomerRequest
            {
                CustomerName = customerName,
            };
            var response = await _client.PostAsJsonAsync(AppStrings.CustomersRoute(), request);
            response.EnsureSuccessStatusCode();
            // The create call is read as GetCustomersResponse, the same type the customer list
            // uses.
            return await response.Content.ReadFromJsonAsync<GetCustomersResponse>();
        }

        /// <summary>
        /// Get number of license of certain type still available for allocation.
        /// </summary>
        /// <param name="customerId">CustomerId (Guid), used as part of routing</param>
        /// <param name="productCode">Product code, used as part of routing</param>
        /// <param name="licenseTypeId">License type Guid as string (no prefix or suffix chars)</param>
        /// <returns>Number of licenses remaining to be allocated</returns>
        public async Task<int> GetAvailableLicensesAsync(Guid customerId, string productCode, string licenseTypeId)
        {
            var response = await _client.GetAsync(
                AppStrings.CustomerRoutePrefix() + customerId.ToString() + AppStrings.ProductRouteSegment() + productCode + AppStrings.LicensingStatusRouteSuffix());
            response.EnsureSuccessStatusCode();

            // Ids are compared by exact, case-sensitive string equality. That is why licenseTypeId
            // must have the same form as the service returns. A null LicenseTypes list throws
            // here.
            GetLicenseTypesResponse.LicenseType licenseType = (await response.Content.ReadFromJsonAsync<GetLicenseTypesResponse>())
              .LicenseTypes.Where(lt => lt.Id == licenseTypeId).FirstOrDefault();
            int licencesAvailable = 0;
            // An unknown license type gives 0, the same result as none available. If NumberUsed is
            // greater than NumberTotal, the result is negative.
            if (licenseType != null)
                licencesAvailable = licenseType.NumberTotal - licenseType.NumberUsed;
            return licencesAvailable;
        }

        /// <summary>
        /// Allocate an additional number of licenses.
        /// </summary>
        /// <param name="customerId">CustomerId (Guid), used as part of routing</param>
        /// <param name="productCode">Product code, used as part of routing</param>
        /// <param name="licenseType">License type, used as part of routing</param>
        /// <param name="quantity">Number of additional licenses to allocate</param>
        /// <returns>The allocation response</returns>
        public async Task<AllocateLicencesResponse> AllocateLicensesAsync(Guid customerId, string productCode, 
            string licenseType, int quantity)
        {
            AllocateLicensesRequest request = new AllocateLicensesRequest
            {
                Quantity = quantity
            };
            // Routes are built by plain concatenation with no escaping. customerId is formatted in
            // Guid's default "D" form.
            var response = await _client.PostAsJsonAsync(
                AppStrings.CustomerRoutePrefix() + customerId.ToString() + AppStrings.ProductRouteSegment() + productCode +
                AppStrings.LicenseTypeRouteSegment() + licenseType + AppStrings.AllocatedLicensesRouteSuffix(), request);
            // Every call throws HttpRequestException on a non-success status before the body is
            // read.
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<AllocateLicencesResponse>();
        }

        /// <summary>
        /// Retrieve a license from the licensing service.
        /// </summary>
        /// <param name="customerId">CustomerId (Guid), used as part of routing</param>
        /// <param name="productId">Product id, used as part of routing</param>
        /// <param name="licenseType">License type, used as part of routing</param>
        /// <param name="requestXml">The content of the request (.req) XML file</param>
        /// <param name="reference">Human readable user reference</param>
        public async Task<NewLicenseResponse> NewLicenseAsync(Guid customerId, string productId, string licenseType, string requestXml, string reference)
        {
            NewLicenseRequest request = new NewLicenseRequest
            {
                ReqXml = requestXml,
                Reference = reference
            };
            var response = await _client.PostAsJsonAsync(
                AppStrings.CustomerRoutePrefix() + customerId.ToString() + AppStrings.ProductRouteSegment() + productId + AppStrings.LicenseTypeRouteSegment() + licenseType + AppStrings.NewLicenseRouteSuffix(), request);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<NewLicenseResponse>();
        }

        readonly string _userId;
        readonly string _password;
        readonly HttpClient _client;


    }
}
