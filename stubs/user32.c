/* Stand-in for Windows' user32, built as libuser32.so beside the exe: there is no MT4 window
 * here. Window messages are printed instead of sent, and any window handle that is not null
 * counts as a visible, not minimised window. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static uint16_t *names[0x4000];
static unsigned int count;

static int same(const uint16_t *a, const uint16_t *b)
{
	while (*a && *a == *b)
		a++, b++;
	return *a == *b;
}

/* One id per name, the same each time, from 0xC000 up; 0 when all are taken. */
unsigned int RegisterWindowMessageW(const uint16_t *name)
{
	size_t length = 0;
	unsigned int i;

	for (i = 0; i < count; i++)
		if (same(names[i], name))
			return 0xC000 + i;
	if (count == 0x4000)
		return 0;
	while (name[length])
		length++;
	names[count] = malloc((length + 1) * sizeof *name);
	memcpy(names[count], name, (length + 1) * sizeof *name);
	return 0xC000 + count++;
}

static int print_message(const char *call, void *window, unsigned int message, unsigned int wParam, int lParam)
{
	printf("%s window=%p message=0x%X wParam=%u lParam=%d\n", call, window, message, wParam, lParam);
	fflush(stdout);
	return 1;
}

int PostMessageA(void *window, unsigned int message, unsigned int wParam, int lParam)
{
	return print_message("PostMessageA", window, message, wParam, lParam);
}

int SendNotifyMessageW(void *window, unsigned int message, unsigned int wParam, int lParam)
{
	return print_message("SendNotifyMessageW", window, message, wParam, lParam);
}

int IsWindowVisible(void *window)
{
	return window != NULL;
}

int IsIconic(void *window)
{
	return 0;
}
