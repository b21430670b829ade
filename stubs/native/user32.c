/* Stand-in for the two user32.dll cursor calls Snapshotform1 makes (mapped by
 * ObserveTools.dll.config). As on Windows: LoadCursorFromFile gives a non-zero handle for a
 * readable cursor file (relative to the working directory) and 0 for a missing one;
 * SetCursor makes a handle current and returns the previous one. Signatures follow the
 * C# declarations: int LoadCursorFromFile(string), long SetCursor(long). */
#include <stdint.h>
#include <unistd.h>

static int32_t lastHandle = 0x1000;
static int64_t current = 0;

int32_t LoadCursorFromFile(const char *filename)
{
	if (filename == 0 || access(filename, R_OK) != 0) return 0;
	return lastHandle += 4;
}

int64_t SetCursor(int64_t cursor)
{
	int64_t previous = current;
	current = cursor;
	return previous;
}
