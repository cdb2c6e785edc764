/*
 * Sends a DemandNote as a JSON POST to the api/Pin endpoint under a base URL read from app
 * settings, with a Basic authorization header, and returns the server's Response. It never returns
 * null: when the guard fails, the call throws or the body can't be read, a new empty Response
 * comes back.
 */
using EvneVan.Web.Models;
using System;
using System.Configuration;
using System.Text;
using RestSharp;
using Newtonsoft.Json;

namespace EvneVan.Web.Commands
{
    public class EDemandService
    {
        public Response APICall(DemandNote demandNote)
        {
            Response output = new Response();
            try
            {
                string url = ConfigurationManager.AppSettings[""];
                string encodes = Convert.ToBase64String(Encoding.ASCII.GetBytes("AuthrozationKey"));
                if (url != "" && encodes != "")
                {
                    RestClient client = new RestClient(url + "api/Pin");
                    var jsondata = JsonConvert.SerializeObject(demandNote);
                    var request = new RestRequest(Method.POST);
                    request.AddHeader("accept", "application/json");
                    request.AddHeader("content-type", "application/json");
                    request.AddHeader("authorization", "Basic " + encodes);
                    request.AddParameter("application/json", jsondata, ParameterType.RequestBody);
                    IRestResponse<Response> response = client.Execute<Response>(request);
                    // Data is null when the body is missing or fails to deserialize into Response,
                    // so the empty default is kept.
                    output = response.Data ?? output;
                    return output;
                }
                else
                {
                    return output;
                }
            }
            catch (Exception err)
            {
                return output;
            }
        }
    }
}
