/*
 * Exercises JobListHelper against the fixture's store: job search by location and keywords with
 * paging, the partition filter, the recaptcha check on applications and the duplicate-contact
 * lookup by email. The constructor writes the job order settings every time but seeds the six jobs
 * only when the shared store has none. That way every test of the class sees one set of jobs,
 * whichever test runs first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.GalreTec;
using MesaUtilities;
using Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Domain.Rest
{
    public class JobBoardTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// These are the object type and item types the settings point at for jobs. Description is
        /// also the keywords field, so keyword search reads it.
        /// </summary>
        private const int JobType = 1150, Published = 11501, Location = 11502, Description = 1211;

        private readonly ServerFixture _fixture;

        public JobBoardTests(ServerFixture fixture)
        {
            _fixture = fixture;
            var s = fixture.Server.Store;
            s.SettingsObjects["MesaUtilities.JobOrderSettings"] = JObject.FromObject(new JobOrderSettings
            {
                ObjectType = JobType,
                SearchFields = new JobSearchFields { PublishedField = Published, LocationField = Location, KeywordsField = Description }
            });
            if (s.GetObjects(JobType).Count > 0) return; // the fixture's store is shared by the tests of the class: the jobs once
            Job("Paralegal", "1", "Chicago", "litigation support");
            Job("Associate Attorney", "1", "Chicago", "litigation and appeals");
            Job("Legal Secretary", "1", "Springfield", "litigation");
            Job("Office Manager", "0", "Chicago", "litigation office");
            // The Springfield job fails on location, the job with published "0" is unpublished,
            // and this one is inactive, so each tests one exclusion from the search.
            s.InactiveObjects.Add(Job("Law Clerk", "1", "Chicago", "litigation research"));
            s.Partitions[Job("Docket Clerk", "1", "Chicago Loop", "litigation calendar")] = 2;
        }

        private Guid Job(string title, string published, string location, string description)
        {
            return _fixture.Server.Store.AddObject(JobType, null, (1026, title), (Published, published), (Location, location), (Description, description));
        }

        private JobListHelper Helper()
        {
            var info = new CBInfo();
            info.SetMissingDefaultSettings();
            // Item type 1026 is the one Job writes the title into, so GetJobsFromBasicObject
            // exposes the title under Fields[1026] for Titles to read.
            info.JobOrderSearchSettings.DisplayFields.Add(new DisplayField { Key = "title", ItemType = 1026, Label = "Title" });
            return new JobListHelper(info, _fixture.LoggedInClient());
        }

        private static string[] Titles(JobListHelper helper, List<BasicObject> jobs)
        {
            return helper.GetJobsFromBasicObject(jobs).Select(j => j.Fields[1026]).ToArray();
        }

        [Fact]
        public void JobsAreFilteredPagedAndApplicationsNeedTheRecaptcha()
        {
            var helper = Helper();
            var param = new JobParams { Location = "chicago", Keywords = "LITIGATION", Page = 1, psize = 2 };

            // Three jobs match, and "Chicago Loop" matches chicago, so location and keywords match
            // regardless of case and on part of the text. The three come back in title order, and
            // page 1 of size 2 holds the first two.
            Assert.Equal(new[] { "Associate Attorney", "Docket Clerk" }, Titles(helper, helper.FilterListOfJobs(ref param)));
            Assert.Equal(3, param.RowCount);
            // Three rows at 2 per page give 2 pages, so page 5 is clamped to 2 and only the last
            // row is returned.
            param.Page = 5;
            Assert.Equal(new[] { "Paralegal" }, Titles(helper, helper.FilterListOfJobs(ref param)));
            Assert.Equal(2, param.Page);

            // Database "2" limits the search to partition 2, where only the Docket Clerk job
            // lives.
            var inPartition = new JobParams { Location = "chicago", Database = "2", Page = 1, psize = 10 };
            Assert.Equal(new[] { "Docket Clerk" }, Titles(helper, helper.FilterListOfJobs(ref inPartition)));

            var errMsg = "";
            // The application carries no recaptcha response, so validation fails and errMsg lists
            // the reason with HTML line breaks.
            Assert.False(helper.JobSubmissionValid(new JobParams { id = param.ResultsId, FullName = "Ann Applicant" }, ref errMsg));
            Assert.Equal("Submission failed due to the following reason(s):<br /> -- I'm not a robot, not checked.<br />", errMsg);
        }

        [Fact]
        public void FindDuplicate_FindsTheContactByItsEmailAddress()
        {
            var store = _fixture.Server.Store;
            var ann = store.AddObject(4, null, (1026, "Ann Applicant"));
            store.AddObject(7, ann, (1259, "ann@example.com"));
            store.AddObject(7, store.AddObject(4, null, (1026, "Bob Bidder")), (1259, "bob@example.com"));

            // The email matches regardless of case, and the result is the contact that owns the
            // email object, not the email object itself.
            Assert.Equal(new[] { ann }, Helper().FindDuplicate(4, "ANN@example.com"));
            Assert.Empty(Helper().FindDuplicate(4, "nobody@example.com"));
        }
    }
}
