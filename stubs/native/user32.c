/* Stand-in for the two user32.dll cursor calls Snapshotform1 makes (mapped by
 * ObserveTools.dll.config). As on Windows: LoadCursorFromFile gives a non-zero handle for a
 * readable cursor file (relative to the working directory) and 0 for a missing one;
 * SetCursor makes a handle current and returns the previous one. Signatures follow the
 * C# declarations: IntPtr LoadCursorFromFile(string), IntPtr SetCursor(IntPtr). */
#include <stdint.h>
#include <unistd.h>

static intptr_t lastHandle = 0x1000;
static intptr_t current = 0;

intptr_t LoadCursorFromFile(const char *filename)
{
	if (filename == 0 || access(filename, R_OK) != 0) return 0;
	return lastHandle += 4;
}

intptr_t SetCursor(intptr_t cursor)
{
	intptr_t previous = current;
	current = cursor;
	return previous;
}
