/*
 * Wraps the task-list, task-frame and Kanban board server calls in typed methods that all follow
 * one sequence. GetRequest builds a request named by a Get_ or Set_ method name, each argument is
 * appended with Add, Request sends it, and HandleResponse is given the reply before any reply slot
 * is read. Results come from slot 0 (and slot 1 in GetTask) by an as cast, by GetArray, or by
 * parsing through NorleNiaBase. Set methods that return nothing only hand the reply to
 * HandleResponse. The Add calls carry no names, so keep their order in step with the arguments the
 * server method expects.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        /// <summary>
        /// The filter is sent as the only argument. The as cast yields null, rather than throwing,
        /// if slot 0 holds anything other than an ActivityFilterResult.
        /// </summary>
        public ActivityFilterResult FilterTaskList(ActivityFilter filter)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_FilterTaskList" });
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as ActivityFilterResult;
        }

        /// <summary>
        /// When the caller passes no ids, null is still handed to Add as the argument. The
        /// assignments come back as an array in slot 0.
        /// </summary>
        public ActivityAssignment[] GetActivityAssignments(string[] activityIds = null)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetActivityAssignments" });
            request.Add(activityIds);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<ActivityAssignment>(0);
        }

        /// <summary>
        /// Fetches one task by id and returns it paired with a boolean taken from the reply.
        /// </summary>
        public Tuple<ActivityTask, bool> GetTask(string activityId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetTask" });
            request.Add(activityId);

            var response = Request(request);
            HandleResponse(response);

            // The reply is either the tuple itself in slot 0, or its two items positionally: [ActivityTask, bool].
            var tuple = response[0] as Tuple<ActivityTask, bool>;
            if (tuple != null)
            {
                return tuple;
            }

            // Fallback shape: slot 0 is cast to ActivityTask, which gives null if it holds some
            // other type. Slot 1 is parsed with NorleNiaBase.ParseBoolean, with false passed as
            // its second argument.
            return Tuple.Create(response[0] as ActivityTask, NorleNiaBase.ParseBoolean(response[1], false));
        }

        /// <summary>
        /// Reads one page of an earlier result set identified by resultsId. startIndex and pageSize
        /// are sent unchanged, and lookupField is sent as -1 when the caller omits it.
        /// </summary>
        public ActivityTaskPage GetTaskListPage(Guid resultsId, int startIndex, int pageSize, int lookupField = -1)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetTaskListPage" });
            request.Add(resultsId);
            request.Add(startIndex);
            request.Add(pageSize);
            request.Add(lookupField);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as ActivityTaskPage;
        }

        /// <summary>
        /// Same paging call as GetTaskListPage, but it targets Get_GetTaskframePage, sends no
        /// lookupField argument, and still returns an ActivityTaskPage.
        /// </summary>
        public ActivityTaskPage GetTaskframePage(Guid resultsId, int startIndex, int pageSize)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetTaskframePage" });
            request.Add(resultsId);
            request.Add(startIndex);
            request.Add(pageSize);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as ActivityTaskPage;
        }

        /// <summary>
        /// Checklists for one activity come back as a KanbanChecklistModel array from slot 0.
        /// SaveTaskframeChecklists sends the same type back with the activity id added last.
        /// </summary>
        public KanbanChecklistModel[] GetTaskframeChecklists(Guid activityId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetTaskframeChecklists" });
            request.Add(activityId);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<KanbanChecklistModel>(0);
        }

        /// <summary>
        /// excludeReadOnly is forwarded unchanged, and no filtering of the returned boards happens
        /// on this side.
        /// </summary>
        public KanbanBoardModel[] GetKanbanBoards(bool excludeReadOnly)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetKanbanBoards" });
            request.Add(excludeReadOnly);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<KanbanBoardModel>(0);
        }

        /// <summary>
        /// LoadKanbanBoard, SaveKanbanBoard and DeleteKanbanBoard form the board round trip: load
        /// by id, send the whole model back to save, or send only the id to delete.
        /// </summary>
        public KanbanBoardModel LoadKanbanBoard(Guid boardId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_LoadKanbanBoard" });
            request.Add(boardId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as KanbanBoardModel;
        }

        /// <summary>
        /// Nothing is read from the reply after HandleResponse, so the caller gets no value back
        /// from the save.
        /// </summary>
        public void SaveKanbanBoard(KanbanBoardModel board)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SaveKanbanBoard" });
            request.Add(board);

            var response = Request(request);
            HandleResponse(response);
        }

        public void DeleteKanbanBoard(Guid boardId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteKanbanBoard" });
            request.Add(boardId);

            var response = Request(request);
            HandleResponse(response);
        }

        public KanbanUserModel[] GetTaskframeUsers(Guid boardId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetTaskframeUsers" });
            request.Add(boardId);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<KanbanUserModel>(0);
        }

        public CBKeyValuePair[] GetKanbanTaskLists(Guid boardId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetKanbanTaskLists" });
            request.Add(boardId);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// The lists go first and the board id second. SetKanbanBoardUsers and
        /// SaveTaskframeChecklists use the same data-then-id order, so a new argument must keep
        /// that position.
        /// </summary>
        public void SetKanbanTaskLists(CBKeyValuePair[] lists, Guid boardId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetKanbanTaskLists" });
            request.Add(lists);
            request.Add(boardId);

            var response = Request(request);
            HandleResponse(response);
        }

        public void SetKanbanBoardUsers(KanbanUserModel[] users, Guid boardId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetKanbanBoardUsers" });
            request.Add(users);
            request.Add(boardId);

            var response = Request(request);
            HandleResponse(response);
        }

        public void SaveTaskframeChecklists(KanbanChecklistModel[] checklists, Guid activityId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SaveTaskframeChecklists" });
            request.Add(checklists);
            request.Add(activityId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Sends the task id, the target list id and the position in that order. Returns slot 0
        /// parsed as a string, so the caller gets whatever text the server puts there.
        /// </summary>
        public string MoveKanbanTask(Guid activityId, Guid toListId, int toListPosition)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_MoveKanbanTask" });
            request.Add(activityId);
            request.Add(toListId);
            request.Add(toListPosition);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0]);
        }

        /// <summary>
        /// The method itself returns nothing. The server's text from slot 0 is handed back through
        /// the out parameter message, which is assigned only after HandleResponse has been called.
        /// </summary>
        public void AddKanbanTasksToList(string resultsId, Guid toListId, out string message)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_AddKanbanTasksToList" });
            request.Add(resultsId);
            request.Add(toListId);

            var response = Request(request);
            HandleResponse(response);

            message = NorleNiaBase.ParseString(response[0]);
        }

        /// <summary>
        /// Takes a List of ids rather than an array and adds it as it is, followed by the target
        /// list id.
        /// </summary>
        public void SetListForKanbanTasks(List<Guid> activityIds, Guid listId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetListForKanbanTasks" });
            request.Add(activityIds);
            request.Add(listId);

            var response = Request(request);
            HandleResponse(response);
        }
    }
}
