/*
 * Names database tables and tells table objects from view objects; both enums start with Unknown,
 * so their default value is Unknown.
 */
using JalriVex.Database;
using System.Collections;
using System.Collections.Generic;

namespace JalriVex.Database {
	public enum DatabaseTable {
		Unknown,
		Folders,
		Files,
		Process,
		Processes,
		ProcessesOverview,
		Recipe,
		Faze,
		Stack,
		Processdat,
		Param,
		Intervenc,
		Alert,
		Config,
		Pricelist

	}

	internal enum DatabaseObjectType {
		Unknown,
		Table,
		View
	}
}
