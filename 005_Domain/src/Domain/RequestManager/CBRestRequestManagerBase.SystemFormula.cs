/*
 * Reads, saves, deletes and evaluates system formulas. Each call sends ids or a formula object and
 * reads slot 0 of the response as an array, a cast object, an integer or a string.
 */
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        public SystemFormula[] GetSystemFormulas(int formLayoutId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetSystemFormulas" });
            request.Add(formLayoutId);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<SystemFormula>(0);
        }

        /// <summary>
        /// formLayoutId defaults to -1 and is always sent as a second argument.
        /// </summary>
        public SystemFormula GetSystemFormula(int formulaId, int formLayoutId = -1)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetSystemFormula" });
            request.Add(formulaId);
            request.Add(formLayoutId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as SystemFormula;
        }

        /// <summary>
        /// Same method name as the overload above, but only formulaId is sent. A call with a single
        /// int, such as GetSystemFormula(5), binds here because C# prefers the overload that needs
        /// no default filled in.
        /// </summary>
        public SystemFormula GetSystemFormula(int formulaId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetSystemFormula" });
            request.Add(formulaId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as SystemFormula;
        }

        /// <summary>
        /// Returns slot 0 converted with NorleNiaBase.ParseInteger, with 0 passed as the second
        /// argument.
        /// </summary>
        public int SetSystemFormula(SystemFormula formula)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetSystemFormula" });
            request.Add(formula);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseInteger(response[0], 0);
        }

        public void DeleteSystemFormula(int formulaId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteSystemFormula" });
            request.Add(formulaId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The computed result comes back as text from slot 0 through NorleNiaBase.ParseString, not
        /// as a number.
        /// </summary>
        public string CalculateFormula(int formulaId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_CalculateFormula" });
            request.Add(formulaId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0]);
        }
    }
}
