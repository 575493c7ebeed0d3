/* Stand-in for Windows' user32.dll off Windows: EnumDisplayDevicesW alone. One adapter, and under
   it the monitors of monitors.txt in the working directory, one a line as "PNPID,friendly name";
   ",0" after the name marks a monitor that is attached (2) but not active (1). */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

typedef struct
{
  uint32_t cb;
  uint16_t DeviceName[32], DeviceString[128];
  uint32_t StateFlags;
  uint16_t DeviceID[128], DeviceKey[128];
} DISPLAY_DEVICEW;

static const char adapter[] = "\\\\.\\DISPLAY1";

static void put(uint16_t *to, const char *from, size_t n)
{
  size_t i;
  for (i = 0; i + 1 < n && from[i]; i++)
    to[i] = (unsigned char)from[i];
  to[i] = 0;
}

int EnumDisplayDevicesW(const uint16_t *device, uint32_t index, DISPLAY_DEVICEW *info, uint32_t flags)
{
  char line[512], text[600], *name, *off = NULL;
  int found = 0;
  uint32_t i = 0;
  FILE *f;

  if (info->cb < sizeof *info)
    return 0;
  memset((char *)info + sizeof info->cb, 0, sizeof *info - sizeof info->cb);
  if (!device)
  {
    put(info->DeviceName, adapter, 32);
    info->StateFlags = 1; /* attached to the desktop */
    return index == 0;
  }
  while (adapter[i] && device[i] == adapter[i])
    i++;
  if (adapter[i] || device[i] || !(f = fopen("monitors.txt", "r")))
    return 0;
  for (i = 0; !found && fgets(line, sizeof line, f); i++)
    found = i == index;
  fclose(f);
  if (!found)
    return 0;
  line[strcspn(line, "\r\n")] = 0;
  if ((name = strchr(line, ',')))
  {
    *name++ = 0;
    if ((off = strchr(name, ',')))
      *off++ = 0;
  }
  snprintf(text, sizeof text, "%s\\Monitor%u", adapter, index);
  put(info->DeviceName, text, 32);
  put(info->DeviceString, name ? name : "", 128);
  snprintf(text, sizeof text, "MONITOR\\%s\\{4d36e96e-e325-11ce-bfc1-08002be10318}\\%04u", line, index);
  put(info->DeviceID, text, 128);
  info->StateFlags = off && strcmp(off, "0") == 0 ? 2 : 3;
  return 1;
}
