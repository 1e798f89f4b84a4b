using System;
using System.Collections.Generic;
using MesaUtilities;
using Models;
using Newtonsoft.Json;

/************************************************************
 * Purpose : This file is for passing the data for a page of
 * grid data.
 ************************************************************/
namespace Models
{
    public class ItemListPage
    {
        public Guid ResultsId { get; set; }

        public int RowCount { get; set; }

        /// <summary>
        /// Rows is not created here; it stays null until a caller assigns it.
        /// </summary>
        public List<ItemListModel> Rows { get; set; }
    }
}
