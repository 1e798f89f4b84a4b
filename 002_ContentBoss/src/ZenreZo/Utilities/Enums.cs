namespace ZenreZo.Models {
	public enum CBfieldTypes {
		INVALID = -1,
		LABEL = 0,
		TEXT = 1,
		DATE = 2,
		DATETIME = 3,
		RADIO = 4,
		CHECKBOX = 5,
		DROPDOWN = 6,
		LOOKUP = 7,
		MEMO = 8,
		LINK = 9,
		ACTION = 10,
		FILE = 11,
		URL = 12,
		NUMBER = 13
	}
}

namespace ZenreZo.Utilities {
	public enum SaveMode {
		New = 0,
		Overwrite,
		Revision,
		// how the save forms open: for a document not yet on the server, or for one that is
		Normal,
		CopyDestination,
		// the names the template saving uses
		AddNew = New,
		AddRevision = Revision,
		UpdateExisting = Overwrite
	}
}
