/*
 * Wraps the account-segment calls. Each method builds a request with GetRequest, giving a Get or
 * Set type and a method name, then appends its arguments with Add. It sends the request through
 * Request and passes the response to HandleResponse before reading any slot. The payload sits in
 * slot 0 and is read in one of three ways: cast with as, read through GetArray, or converted with
 * NorleNiaBase helpers. No method here keeps state between calls, so they can be called in any
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        /// <summary>
        /// No arguments are sent; slot 0 is read as a SegmentValues array.
        /// </summary>
        public SegmentValues[] GetAllSegmentValues()
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAllSegmentValues" });

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<SegmentValues>(0);
        }

        /// <summary>
        /// The segment id is the only argument. The as cast gives null, rather than throwing, when
        /// slot 0 is not a SegmentInformation.
        /// </summary>
        public SegmentInformation GetSegmentInformation(int segmentid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetSegmentInformation" });
            request.Add(segmentid);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as SegmentInformation;
        }

        public List<SegmentInformation> GetAllSegments()
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAllSegments" });

            var response = Request(request);
            HandleResponse(response);

            // Copies the array into a new list and substitutes an empty array when GetArray yields
            // null, so callers get a list, possibly empty, never null.
            return new List<SegmentInformation>(response.GetArray<SegmentInformation>(0) ?? new SegmentInformation[0]);
        }

        public SegmentInformation[] GetSegmentedNumberOrder()
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetSegmentedNumberOrder" });

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<SegmentInformation>(0);
        }

        public SegmentInformation[] GetSegmentLabels()
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetSegmentLabels" });

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<SegmentInformation>(0);
        }

        /// <summary>
        /// Slot 0 is cast with as, so a value of another type comes back as null.
        /// </summary>
        public AccountNumberSegmentModel GetAccountNumberSegmentModel()
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAccountNumberSegmentModel" });

            var response = Request(request);
            HandleResponse(response);

            return response[0] as AccountNumberSegmentModel;
        }

        /// <summary>
        /// Arguments go in the order info, separator, position; changing that order changes what
        /// the request carries.
        /// </summary>
        public int[] SaveSegmentInformation(SegmentInformation info, string separator, int[] position)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SaveSegmentInformation" });
            request.Add(info);
            request.Add(separator);
            request.Add(position);

            var response = Request(request);
            HandleResponse(response);

            // The fallback turns a null slot into an empty object array, so the Select below then
            // yields an empty int array.
            var values = response.GetArray<object>(0) ?? new object[0];
            // Slot 0 comes back as untyped objects, so each element is converted with
            // NorleNiaBase.ParseInteger, with 0 passed as the second argument.
            var result = values.Select(value => NorleNiaBase.ParseInteger(value, 0)).ToArray();

            return result;
        }

        /// <summary>
        /// Set-type call whose response only goes through HandleResponse; nothing is read from it.
        /// </summary>
        public void DeleteSegment(int segmentid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteSegment" });
            request.Add(segmentid);

            var response = Request(request);
            HandleResponse(response);
        }

        public void DeleteSegmentValue(int valueid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteSegmentValue" });
            request.Add(valueid);

            var response = Request(request);
            HandleResponse(response);
        }
    }
}
